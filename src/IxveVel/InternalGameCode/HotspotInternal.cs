/*
 * Runs one hotspot on the map: its tasks, triggers, spawners, special building and character
 * tokens, plus sector-wide values held by the sector's main hotspot. Its data lives in a
 * HotspotDataState, either created by InitFirstTime or supplied by SetDataState. Setup then builds
 * triggers, spawners and the special building from names on the Hotspot component. Other hotspots
 * reach the shared values through SectorMainHotspot and SectorData, and UpdateState forwards to
 * the main hotspot, which notifies every hotspot in the sector. Events fan out to running tasks,
 * the special building and triggers; static methods send turn events to all triggers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxveVel.Public;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.InternalGameCode
{
    // The sector-wide values (state, enemies, walls, resources, fog) are kept by the main hotspot of the sector
    public class HotspotInternal : CharacterHostComponent, IHotspotState, IReceivesHotspotEvents
    {
        /// <summary>
        /// Static and shared by every hotspot. In this class it is set only by SpawnNewEnemies, to
        /// the highest-HP monster spawned with notification on.
        /// </summary>
        public static IMonsterState StrongestSpawnedEnemy { get; set; }

        private HotspotDataState _dataState;
        private List<ITrigger> _triggers = new List<ITrigger>();
        private List<ISpawner> _spawners = new List<ISpawner>();
        private SpecialBuildingBase _specialBuilding;
        private SectorInternal _linkedSector;

        public HotspotType HotspotType { get; set; }

        public Hotspot HotspotComponent
        {
            // Looked up with GetComponent on every access, not cached.
            get { return GetComponent<Hotspot>(); }
        }

        public SectorInternal LinkedSector
        {
            get
            {
                // Found in the parent chain on first use and cached. If no parent sector exists it
                // stays null and is searched again on every access.
                if (_linkedSector == null)
                {
                    _linkedSector = GetComponentInParent<SectorInternal>();
                }
                return _linkedSector;
            }
        }

        public override SectorInternal GetLinkedSector
        {
            get { return LinkedSector; }
        }

        /// <summary>
        /// Only MainSector hotspots own the sector-wide values; the others read them from
        /// LinkedSector.MainHotspot.
        /// </summary>
        protected override bool IsMainSectorHotspot
        {
            get { return HotspotType == HotspotType.MainSector; }
        }

        public bool IsLinkedToSector
        {
            get { return IsMainSectorHotspot; }
        }

        public SpecialBuildingColliderWrapper LinkedSpecialBuilding
        {
            get { return HotspotComponent.LinkedObject.GetComponent<SpecialBuildingColliderWrapper>(); }
        }

        public SpecialBuildingBase SpecialBuilding
        {
            get { return _specialBuilding; }
        }

        private HotspotInternal SectorMainHotspot
        {
            // Reads go through the sector's main hotspot, so its _dataState must be set before any
            // state query on the other hotspots.
            get { return IsMainSectorHotspot ? this : LinkedSector.MainHotspot; }
        }

        private HotspotStateSaveData SectorData
        {
            get { return SectorMainHotspot._dataState._savedData; }
        }

        #region Setup

        /// <summary>
        /// Creates fresh data with the component's initial state. The main hotspot starts at the
        /// sector's current defense, clamped to the maximum by the CurrentSectorHP setter.
        /// </summary>
        public void InitFirstTime(string uniqueName)
        {
            _dataState = new HotspotDataState(uniqueName);
            _dataState.LinkedHotspot = this;
            _dataState._savedData.State = HotspotComponent.InitialState;
            if (IsMainSectorHotspot)
            {
                CurrentSectorHP = LinkedSector.SectorComponent.SectorCurrentDefense;
            }
        }

        /// <summary>
        /// Links restored data back to this hotspot and runs Setup on each restored task with this
        /// hotspot.
        /// </summary>
        public void SetDataState(HotspotDataState dataState)
        {
            _dataState = dataState;
            _dataState.LinkedHotspot = this;
            foreach (BaseMapTask task in _dataState.Tasks)
            {
                task.Setup(this);
            }
        }

        public HotspotDataState GetDataState()
        {
            return _dataState;
        }

        /// <summary>
        /// Builds triggers, spawners and the special building from type names on the Hotspot
        /// component, skipping null or empty names. A non-main hotspot with no named building gets
        /// an EmptySpecialBuilding, so only a main hotspot can end up with none.
        /// </summary>
        public override void Setup()
        {
            base.Setup();

            Hotspot hotspot = HotspotComponent;
            if (hotspot.TriggerNames != null)
            {
                foreach (string triggerName in hotspot.TriggerNames)
                {
                    if (!string.IsNullOrEmpty(triggerName))
                    {
                        ITrigger trigger = (ITrigger)Serializer.DeserializeStatelessObject(triggerName);
                        trigger.SetHotspot(this);
                        _triggers.Add(trigger);
                    }
                }
            }
            if (hotspot.SpawnerNames != null)
            {
                foreach (string spawnerName in hotspot.SpawnerNames)
                {
                    if (!string.IsNullOrEmpty(spawnerName))
                    {
                        _spawners.Add((ISpawner)Serializer.DeserializeStatelessObject(spawnerName));
                    }
                }
            }

            if (!string.IsNullOrEmpty(hotspot.SpecialBuildingType))
            {
                _specialBuilding = (SpecialBuildingBase)Serializer.DeserializeStatelessObject(hotspot.SpecialBuildingType);
            }
            else if (!IsMainSectorHotspot)
            {
                _specialBuilding = new EmptySpecialBuilding();
            }
            if (_specialBuilding != null)
            {
                _specialBuilding.LinkHotspot(this);
            }
        }

        /// <summary>
        /// Main hotspot only. A sector that starts Secured clears fog on itself and its neighbours,
        /// then each spawner gets its discovery spawn.
        /// </summary>
        public void PostInitFirstTime()
        {
            if (!IsMainSectorHotspot)
            {
                return;
            }

            if (State == HotspotState.Secured)
            {
                RemoveFogOfWarAround();
            }

            foreach (ISpawner spawner in GetSpawners())
            {
                spawner.SpawnOnDiscovery(this);
            }
        }

        public void SetupCharactersLocation()
        {
            foreach (CharacterStateInternal character in _dataState.Characters)
            {
                character.SetLocation(this);
            }
        }

        /// <summary>
        /// Spawners listed on this hotspot replace the defaults; with none listed, GameManager's
        /// DefaultSpawners are used.
        /// </summary>
        private IEnumerable<ISpawner> GetSpawners()
        {
            return _spawners.Count > 0 ? _spawners : GameManager.Instance.DefaultSpawners;
        }

        #endregion

        #region State, enemies, walls, fog

        public HotspotState State
        {
            get { return SectorData.State; }
        }

        /// <summary>
        /// Example: a non-main hotspot passes the call to the main one, which stores the state once
        /// and notifies every HotspotInternal under the sector, itself included. Setting the same
        /// state again returns early, so no events fire.
        /// </summary>
        public void UpdateState(HotspotState newState)
        {
            if (!IsMainSectorHotspot)
            {
                LinkedSector.MainHotspot.UpdateState(newState);
                return;
            }

            HotspotState oldState = State;
            if (oldState == newState)
            {
                return;
            }
            DebugUtils.GameplayInfo("Sector '{0}' changes from {1} to {2}", gameObject.name, oldState, newState);
            _dataState._savedData.State = newState;

            // Securing reveals this sector and its neighbours and queues the sector for random
            // events.
            if (newState == HotspotState.Secured)
            {
                RemoveFogOfWarAround();
                RandomEventsManager.QueueHotspotForRandomEvents(this);
            }

            // the special buildings of the sector share its state
            foreach (HotspotInternal hotspot in LinkedSector.GetComponentsInChildren<HotspotInternal>())
            {
                hotspot.OnStateChange(oldState, newState);
            }

            GameManager.Instance.InvalidateUIValues();
            UpdateHotspotVisuals();
        }

        public MonstersBag EnemiesInSector
        {
            get { return SectorMainHotspot._dataState.Enemies; }
        }

        /// <summary>
        /// Replaces the sector's monsters rather than adding to them, then marks the sector Enemy.
        /// The extra visuals refresh covers the case where the sector was already Enemy and
        /// UpdateState returned early.
        /// </summary>
        public void SetAsEnemyTerritory(MonstersBag monsters)
        {
            EnemiesInSector.Clear();
            EnemiesInSector.AddMonsters(monsters);
            UpdateState(HotspotState.Enemy);
            SectorMainHotspot.UpdateHotspotVisuals();
        }

        public void SpawnNewEnemies(MonstersBag bag)
        {
            SpawnNewEnemies(bag, false);
        }

        /// <summary>
        /// Monsters join the sector-wide bag. With notification on, the spawn with the most current
        /// HP is kept; for example, a 15 HP monster replaces a stored 12 HP one, but another 12 HP
        /// one does not, since the test is strictly greater.
        /// </summary>
        public void SpawnNewEnemies(MonstersBag bag, bool displaySpawningNotification)
        {
            foreach (IMonsterState monster in bag.GetAllMonsters())
            {
                EnemiesInSector.AddMonster(monster);
                if (displaySpawningNotification && (StrongestSpawnedEnemy == null || monster.CurrentHP > StrongestSpawnedEnemy.CurrentHP))
                {
                    StrongestSpawnedEnemy = monster;
                }
            }
            SectorMainHotspot.UpdateHotspotVisuals();
            GameManager.Instance.InvalidateUIValues();
        }

        public int CurrentSectorHP
        {
            get { return SectorData.CurrentSectorHP; }
            // Example: with a maximum of 50, setting 60 stores 50 and setting -5 stores 0. Both
            // reads and writes use the main hotspot's data.
            set { SectorData.CurrentSectorHP = Mathf.Clamp(value, 0, MaxSectorHP); }
        }

        public int MaxSectorHP
        {
            get { return LinkedSector.SectorComponent.SectorMaxDefense; }
        }

        public int ResourcesGenerationCurrentValue
        {
            get { return SectorData.ResourcesGenerationCurrentValue; }
            set { SectorData.ResourcesGenerationCurrentValue = value; }
        }

        public bool IsStationary
        {
            get { return SectorData.IsStationary; }
            set { SectorData.IsStationary = value; }
        }

        public bool IsFoggy
        {
            // Fog shows only when the floor debug view is Normal and the sector's fog has not been
            // removed.
            get { return DebugCommands.ShowFloorLevel == DebugCommands.ShowFloorState.Normal && !SectorData.IsFogRemoved; }
        }

        /// <summary>
        /// The flag is set once, so floor dimensions are invalidated only on the first removal.
        /// </summary>
        public void RemoveFogOfWar()
        {
            if (!SectorData.IsFogRemoved)
            {
                SectorData.IsFogRemoved = true;
                GameManager.Instance.InvalidateFloorDimensions();
            }
        }

        private void RemoveFogOfWarAround()
        {
            RemoveFogOfWar();
            foreach (IHotspotState adjacent in AdjacentSectors)
            {
                adjacent.RemoveFogOfWar();
            }
        }

        /// <summary>
        /// Yields the main hotspot of each active linked sector, so adjacency is by sector, not by
        /// hotspot.
        /// </summary>
        public IEnumerable<IHotspotState> AdjacentSectors
        {
            get
            {
                foreach (SectorInternal sector in LinkedSector.ActiveLinkedSectors)
                {
                    yield return sector.MainHotspot;
                }
            }
        }

        public IEnumerable<IHotspotState> AdjacentEnemySectors
        {
            get
            {
                foreach (IHotspotState hotspot in AdjacentSectors)
                {
                    if (hotspot.State == HotspotState.Enemy)
                    {
                        yield return hotspot;
                    }
                }
            }
        }

        public bool IsSecuredOrNearABorder()
        {
            if (State == HotspotState.Secured)
            {
                return true;
            }
            foreach (IHotspotState hotspot in AdjacentSectors)
            {
                if (hotspot.State == HotspotState.Secured)
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 GetCentralPosition()
        {
            return transform.position;
        }

        public void UpdateHotspotVisuals()
        {
            UpdateCharacterTokens();
        }

        #endregion

        #region Characters and tasks

        public List<ICharacterState> GetAllCharacters()
        {
            return GetCharactersInsideHost();
        }

        /// <summary>
        /// Drops are accepted only on main hotspots, and only if at least one character is located
        /// elsewhere. An empty list, or characters all already here, gives false. Each character
        /// must be a CharacterStateInternal or the cast throws.
        /// </summary>
        public override bool CanDrop(List<ICharacterState> characters)
        {
            if (!IsMainSectorHotspot)
            {
                return false;
            }
            foreach (ICharacterState character in characters)
            {
                if (((CharacterStateInternal)character).Location != this)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps at most one task per exact type in this hotspot; subclasses do not match. A
        /// missing task is built with its parameterless constructor, set up and stored in the data
        /// state so it is saved.
        /// </summary>
        private BaseMapTask GetOrCreateTask(Type taskType)
        {
            foreach (BaseMapTask task in _dataState.Tasks)
            {
                if (task.GetType() == taskType)
                {
                    return task;
                }
            }
            BaseMapTask newTask = (BaseMapTask)Activator.CreateInstance(taskType);
            newTask.Setup(this);
            _dataState.Tasks.Add(newTask);
            return newTask;
        }

        /// <summary>
        /// Maps each task a character knows to this hotspot's single instance of that type and
        /// keeps those the sector can display. Duplicates across characters are listed once.
        /// Missing task instances are created and stored as a side effect.
        /// </summary>
        public IEnumerable<BaseMapTask> GetAvailableTasks(List<ICharacterState> characters)
        {
            List<BaseMapTask> tasks = new List<BaseMapTask>();
            foreach (CharacterStateInternal character in characters)
            {
                foreach (BaseMapTask knownTask in character.GetAvailableTasksForCharacter(true))
                {
                    BaseMapTask task = GetOrCreateTask(knownTask.GetType());
                    if (!tasks.Contains(task) && task.CanBeDisplayedInSector(this))
                    {
                        tasks.Add(task);
                    }
                }
            }
            return tasks;
        }

        public void AddCharacterToTask(Type taskType, ICharacterState character, bool playSound)
        {
            // After the change, event receivers are notified, tokens are re-sorted and UI values
            // are invalidated.
            GetOrCreateTask(taskType).AddCharacter(character, playSound);
            OnCharactersAssignationChangeInSector();
            SortCharacterTokens();
            GameManager.Instance.InvalidateUIValues();
        }

        public void RemoveCharacterFromTasks(ICharacterState character)
        {
            // Uses the first task that lists the character; if there is none, nothing is notified.
            BaseMapTask task = GetTaskForCharacter(character);
            if (task == null)
            {
                return;
            }
            task.RemoveCharacter(character);
            OnCharactersAssignationChangeInSector();
            SortCharacterTokens();
            GameManager.Instance.InvalidateUIValues();
        }

        public BaseMapTask GetTaskForCharacter(ICharacterState character)
        {
            foreach (BaseMapTask task in _dataState.Tasks)
            {
                if (task.GetInvolvedCharacters().Contains(character))
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// Only tasks with at least one involved character count as being performed.
        /// </summary>
        public IEnumerable<BaseMapTask> GetTasksBeingPerformed()
        {
            List<BaseMapTask> tasks = new List<BaseMapTask>();
            foreach (BaseMapTask task in _dataState.Tasks)
            {
                if (task.GetInvolvedCharacters().Count > 0)
                {
                    tasks.Add(task);
                }
            }
            return tasks;
        }

        /// <summary>
        /// Returns the first performed task assignable to T, in stored order.
        /// </summary>
        public T GetTaskBeingPerformed<T>() where T : BaseMapTask
        {
            foreach (BaseMapTask task in GetTasksBeingPerformed())
            {
                if (task is T)
                {
                    return (T)task;
                }
            }
            return null;
        }

        public T GetEnabledTaskBeingPerformed<T>() where T : BaseMapTask
        {
            T task = GetTaskBeingPerformed<T>();
            return (task != null && task.IsTaskEnabled()) ? task : null;
        }

        // characters whose task the sector no longer offers go back to its default task
        public void TasksAndPeopleUpkeep()
        {
            foreach (BaseMapTask task in GetTasksBeingPerformed())
            {
                if (task.CanBeDisplayedInSector(this))
                {
                    continue;
                }
                // Example: in a Secured sector, characters from a hidden task move to Garrison;
                // elsewhere they move to Attack. If that default cannot be shown either, they are
                // left with no task.
                Type defaultTask = State == HotspotState.Secured ? typeof(GarrisonMapTask) : typeof(AttackMapTask);
                // Copies the characters, since RemoveCharacterFromTasks changes the task's list
                // during the loop.
                foreach (ICharacterState character in new List<ICharacterState>(task.GetInvolvedCharacters()))
                {
                    RemoveCharacterFromTasks(character);
                    if (GetOrCreateTask(defaultTask).CanBeDisplayedInSector(this))
                    {
                        AddCharacterToTask(defaultTask, character, false);
                    }
                }
            }

            // Runs after reassignment, so characters at zero HP or below are killed only once
            // their tasks are settled.
            foreach (ICharacterState character in GetAllCharacters())
            {
                if (character.CurrentHP <= 0)
                {
                    character.Kill();
                }
            }
        }

        /// <summary>
        /// Main hotspot only, once per upkeep. Tasks are reassigned first, then fortify and rally
        /// gains apply, then enemy sectors spawn and may move super breaches.
        /// </summary>
        public void TickAtUpkeepPhase()
        {
            if (!IsMainSectorHotspot)
            {
                return;
            }

            TasksAndPeopleUpkeep();

            FortifyMapTask fortifyTask = GetEnabledTaskBeingPerformed<FortifyMapTask>();
            // Fortify adds points only while the sector is below its maximum, and the setter
            // clamps the total; for example, 45 + 10 with a maximum of 50 stores 50, and XP is
            // still granted.
            if (fortifyTask != null && CurrentSectorHP < MaxSectorHP && fortifyTask.FortificationPointsAdded > 0)
            {
                CurrentSectorHP += fortifyTask.FortificationPointsAdded;
                fortifyTask.GainXP();
            }

            GainSectorWithLeadershipMapTask rallyTask = GetEnabledTaskBeingPerformed<GainSectorWithLeadershipMapTask>();
            if (rallyTask != null && rallyTask.LeadershipPointsAdded > 0)
            {
                // Example: a value of 8 with 5 points and a cap of 10 gives 10. Unlike fortify, XP
                // is granted even when the value is already at the cap.
                ResourcesGenerationCurrentValue = Mathf.Min(ResourcesGenerationCurrentValue + rallyTask.LeadershipPointsAdded,
                    LinkedSector.SectorStatResourcesMaxValue);
                rallyTask.GainXP();
            }

            if (State == HotspotState.Enemy)
            {
                foreach (ISpawner spawner in GetSpawners())
                {
                    spawner.SpawnDuringUpkeepPhase(this, false);
                }

                // Stationary sectors never move monsters. Otherwise, each monster with a positive
                // AutoMoveTowardFrontlinesIfLessThanXSectorsAway is passed to SuperBreachEvent.
                if (!IsStationary)
                {
                    foreach (IMonsterState monster in EnemiesInSector.GetUnrolledEnemyList())
                    {
                        if (monster.MonsterLogic.AutoMoveTowardFrontlinesIfLessThanXSectorsAway > 0)
                        {
                            SuperBreachEvent.TryMoveSuperBreachCloser(this, monster);
                        }
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Receivers come in this order: performed tasks, then the special building, then this
        /// hotspot's triggers. The list is built fresh for each event, so task changes during a
        /// broadcast do not alter the list being walked.
        /// </summary>
        private List<IReceivesHotspotEvents> GetEventReceivers()
        {
            List<IReceivesHotspotEvents> receivers = new List<IReceivesHotspotEvents>();
            foreach (BaseMapTask task in GetTasksBeingPerformed())
            {
                receivers.Add(task);
            }
            if (_specialBuilding != null)
            {
                receivers.Add(_specialBuilding);
            }
            foreach (ITrigger trigger in _triggers)
            {
                receivers.Add(trigger);
            }
            return receivers;
        }

        public void OnStateChange(HotspotState oldState, HotspotState newState)
        {
            foreach (IReceivesHotspotEvents receiver in GetEventReceivers())
            {
                receiver.OnStateChange(oldState, newState);
            }
        }

        public void OnBeforeBattleGlobal()
        {
            foreach (IReceivesHotspotEvents receiver in GetEventReceivers())
            {
                receiver.OnBeforeBattleGlobal();
            }
        }

        public void OnBattleOutcome(IBattleState battle)
        {
            foreach (IReceivesHotspotEvents receiver in GetEventReceivers())
            {
                receiver.OnBattleOutcome(battle);
            }
        }

        public void OnNewTurnStart()
        {
            foreach (IReceivesHotspotEvents receiver in GetEventReceivers())
            {
                receiver.OnNewTurnStart();
            }
        }

        public void OnUpkeep()
        {
            foreach (IReceivesHotspotEvents receiver in GetEventReceivers())
            {
                receiver.OnUpkeep();
            }
        }

        public void OnCharactersAssignationChangeInSector()
        {
            foreach (IReceivesHotspotEvents receiver in GetEventReceivers())
            {
                receiver.OnCharactersAssignationChangeInSector();
            }
        }

        /// <summary>
        /// Only a Secured main hotspot adds the sector's food, leadership and scraps output, each
        /// only when positive. The receivers then add their own effects to the same list.
        /// </summary>
        public void GatherEffectsOnStatThisTurn(List<IEffectOnStat> list)
        {
            if (IsMainSectorHotspot && State == HotspotState.Secured)
            {
                AddResourceEffect(list, EffectOnStatType.FoodGlobal, LinkedSector.SectorStatCurrentFood);
                AddResourceEffect(list, EffectOnStatType.LeadershipGlobal, LinkedSector.SectorStatCurrentLeadership);
                AddResourceEffect(list, EffectOnStatType.ScrapsGlobal, LinkedSector.SectorStatCurrentScraps);
            }
            foreach (IReceivesHotspotEvents receiver in GetEventReceivers())
            {
                receiver.GatherEffectsOnStatThisTurn(list);
            }
        }

        private static void AddResourceEffect(List<IEffectOnStat> list, EffectOnStatType type, int amount)
        {
            if (amount > 0)
            {
                list.Add(new EffectOnStatMainResourceGeneration(type, amount));
            }
        }

        #endregion

        #region Triggers

        /// <summary>
        /// Matches the exact type, first match wins; returns null if there is none.
        /// </summary>
        public ITrigger GetTriggerForType(Type type)
        {
            foreach (ITrigger trigger in _triggers)
            {
                if (trigger.GetType() == type)
                {
                    return trigger;
                }
            }
            return null;
        }

        /// <summary>
        /// Global triggers come first, followed by each hotspot's triggers in visit order.
        /// </summary>
        private static List<ITrigger> GetAllTriggers()
        {
            List<ITrigger> triggers = new List<ITrigger>(GameManager.Instance.GlobalTriggers);
            GameManager.Instance.VisitAllHotspotsInternal((HotspotInternal h) =>
            {
                triggers.AddRange(h._triggers);
            }, false);
            return triggers;
        }

        /// <summary>
        /// Static broadcast: each turn event reaches every trigger in the game, not just this
        /// hotspot's.
        /// </summary>
        public static void TriggerOnNewTurnStart(int turn)
        {
            foreach (ITrigger trigger in GetAllTriggers())
            {
                trigger.OnNewTurnStart(turn);
            }
        }

        public static void TriggerOnTurnPhaseStart(int turn, TurnPhase phase)
        {
            foreach (ITrigger trigger in GetAllTriggers())
            {
                trigger.OnTurnPhaseStart(turn, phase);
            }
        }

        public static void TriggerOnTurnPhaseEnd(int turn, TurnPhase phase)
        {
            foreach (ITrigger trigger in GetAllTriggers())
            {
                trigger.OnTurnPhaseEnd(turn, phase);
            }
        }

        #endregion

        #region IDataState

        /// <summary>
        /// These calls use this hotspot's own data state, not the data of the sector's main
        /// hotspot.
        /// </summary>
        public bool HasData(string idToken)
        {
            return _dataState.HasData(idToken);
        }

        public void StoreData(string idToken, object data)
        {
            _dataState.StoreData(idToken, data);
        }

        public object GetData(string idToken, object defaultValue)
        {
            return _dataState.GetData(idToken, defaultValue);
        }

        public void ClearDataToken(string idToken)
        {
            _dataState.ClearDataToken(idToken);
        }

        #endregion
    }
}
