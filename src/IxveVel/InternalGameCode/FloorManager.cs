/*
 * Owns the state of one floor map. LoadFloor or Deserialize supplies the save data, and
 * SetupCollidersAndScripts then attaches SectorInternal and HotspotInternal components to the
 * scene objects. It links the sectors in both directions and binds each hotspot to a saved
 * HotspotDataState found by a path-like unique name. The cached hotspot array then answers later
 * queries: the bounds of navigable sectors, kept until InvalidateFloorDimensions, and the
 * predicted enemy breaches, which are built as candidate defense battles keeping only the weakest
 * defended one. Spawners, triggers and hotspot states live in the save data, and the visitor
 * methods turn them into strings and ids around Serialize and Deserialize.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using IxveVel.Public;
using IxveVel.InternalGameCode.People;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.InternalGameCode
{

    /// <summary>
    /// Serialize writes only the save data, so everything else in this class is rebuilt from the
    /// scene or recomputed on demand.
    /// </summary>
    public class FloorManager : DataState
    {
        /// <summary>
        /// Filled at the end of SetupCollidersAndScripts and null before then, so VisitAllHotspots
        /// and the floor dimension methods need that setup to have run.
        /// </summary>
        [DoNotPersist]
        private HotspotInternal[] _mapHotspots;

        // essential serialization stuff
        FloorStateSaveData _savedData;
        /// <summary>
        /// A single serializer, created once for the class and shared by every instance, used by
        /// both Serialize and Deserialize.
        /// </summary>
        [DoNotPersist]
        private static XmlSerializer _serializer = new XmlSerializer(typeof(FloorStateSaveData), string.Empty);

        /// <summary>
        /// Reads straight from the save data, so it needs LoadFloor or Deserialize to have run
        /// first.
        /// </summary>
        public string MapName
        {
            get
            {
                return _savedData.MapName;
            }
        }

        /// <summary>
        /// Calls action on each cached hotspot in array order; with mainHotspotsOnly set, every
        /// hotspot whose type is not MainSector is skipped.
        /// </summary>
        public void VisitAllHotspots(VisitRoomAction action, bool mainHotspotsOnly)
        {
            foreach (HotspotInternal hotspot in _mapHotspots)
            {
                if (!mainHotspotsOnly || hotspot.HotspotType == HotspotType.MainSector)
                {
                    action(hotspot);
                }
            }
        }

        /// <summary>
        /// Collects the characters from the hotspot's garrison task and from its attack task,
        /// either of which may be absent, then drops anyone at zero or negative HP. The argument is
        /// cast, so it must be a HotspotInternal, and a character listed by both tasks appears
        /// twice.
        /// </summary>
        public static List<ICharacterState> GetPeopleDefendingOrAttackingSector(IHotspotState mainHotspot)
        {
            List<ICharacterState> people = new List<ICharacterState>();
            HotspotInternal hotspot = (HotspotInternal)mainHotspot;

            GarrisonMapTask garrisonTask = hotspot.GetTaskBeingPerformed<GarrisonMapTask>();
            if (garrisonTask != null)
            {
                people.AddRange(garrisonTask.GetInvolvedCharacters());
            }
            AttackMapTask attackTask = hotspot.GetTaskBeingPerformed<AttackMapTask>();
            if (attackTask != null)
            {
                people.AddRange(attackTask.GetInvolvedCharacters());
            }

            // Walking backwards keeps RemoveAt from shifting the indices still to be checked; for
            // HP values 5, 0, 3 index 2 stays, index 1 is removed, and index 0 is still visited.
            for (int i = people.Count - 1; i >= 0; i--)
            {
                if (((CharacterStateInternal)people[i]).CurrentHP <= 0)
                {
                    people.RemoveAt(i);
                }
            }

            return people;
        }

        /// <summary>
        /// Builds a Defense battle between the given enemies and the living defenders of
        /// defendingHotspot; breachType is only checked by the assert and is then passed on
        /// unchanged.
        /// </summary>
        public static BattleStateInternal CreateBreachBattle(MonstersBag enemies, IHotspotState defendingHotspot, 
            IHotspotState enemyHotspot, BattleType breachType)
        {
            DebugUtils.Assert(breachType == BattleType.Defense, "Invalid type of breach!");

            // get all people defending the sector
            List<ICharacterState> soldiersDefending = GetPeopleDefendingOrAttackingSector(defendingHotspot);

            // create battle and return it
            return new BattleStateInternal(enemies, soldiersDefending, 
                defendingHotspot, enemyHotspot, breachType);
        }

        /// <summary>
        /// Blocks an attack when the main hotspot of any active sector linked to the attacker's
        /// sector has an enabled bombardment task, or when the attacking hotspot itself has an
        /// enabled militia task. defendingHotspot is not looked at, so the answer is the same for
        /// every target.
        /// </summary>
        private bool CanEnemyAttackSector(HotspotInternal attackingHotspot, HotspotInternal defendingHotspot)
        {
            // check whether the attacking hotspot has bombardment tasks in progress
            foreach (SectorInternal linkedSector in attackingHotspot.LinkedSector.ActiveLinkedSectors)
            {
                if (linkedSector.MainHotspot.GetEnabledTaskBeingPerformed<BombardmentMapTask>() != null)
                {
                    return false;
                }
            }

            // check that there is no enemy troops in there too
            if (attackingHotspot.GetEnabledTaskBeingPerformed<MilitiaMapTask>() != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the one breach from hotspot into a neighbouring non-enemy sector whose defenders
        /// have the lowest combined HP, or null when there is none. A hotspot already running an
        /// AttackMapTask returns null at once. Without ignoreWalls only neighbours whose sector HP
        /// is exactly 0 qualify.
        /// </summary>
        private IBattleState FindWhereEnemiesWouldAttackFromHotspot(HotspotInternal hotspot, bool ignoreWalls)
        {
            // avoid cases where the sector was being attacked, so the breach picture
            // doesn't change
            AttackMapTask attackTask = hotspot.GetTaskBeingPerformed<AttackMapTask>();
            if (attackTask == null)
            {
                // fewestHP means nothing until a battle is stored; the null test below makes the
                // first triggering battle win whatever this starting value is.
                int fewestHP = 0;
                IBattleState mostVulnerableBattle = null;
                // for every linked sector
                foreach (SectorInternal linkedSector in hotspot.LinkedSector.ActiveLinkedSectors)
                {
                    HotspotInternal linkedHotspot = linkedSector.MainHotspot;
                    if (!CanEnemyAttackSector(hotspot, linkedHotspot))
                    {
                        continue;
                    }
                    // exclude the sector if it's already in enemy hands
                    if (linkedHotspot.State != HotspotState.Enemy)
                    {
                        // ignore if there's a wall and we should create a threat warning anyway (ignoreWalls == true)
                        if (ignoreWalls || linkedHotspot.CurrentSectorHP == 0)
                        {
                            // A battle object is built for every candidate, including those
                            // dropped afterwards because they don't trigger or aren't the weakest.
                            IBattleState battleState = CreateBreachBattle(hotspot.EnemiesInSector, 
                                linkedHotspot, hotspot, BattleType.Defense);
                            if (battleState.DoesBattleTrigger(false))
                            {
                                int totalHPOfDefenders = battleState.Allies.GetCombinedHP();
                                // only one instance of the breach should happen, so take the
                                // one with the weakest defenders
                                if (mostVulnerableBattle == null || totalHPOfDefenders < fewestHP)
                                {
                                    mostVulnerableBattle = battleState;
                                    fewestHP = totalHPOfDefenders;
                                }
                            }
                        }
                    }
                }
                return mostVulnerableBattle;
            }
            return null;
        }

        /// <summary>
        /// Lazily yields at most one predicted battle for each enemy-held main sector that still
        /// has enemies in it. It scans the scene with FindObjectsOfType instead of using the cached
        /// array, and every enumeration scans again and builds fresh battles.
        /// </summary>
        public IEnumerable<IBattleState> GetPossibleEnemyAttacks()
        {
            HotspotInternal[] hotspots = UnityEngine.Object.FindObjectsOfType<HotspotInternal>();
            foreach (HotspotInternal hotspot in hotspots)
            {
                if (hotspot.HotspotType == HotspotType.MainSector
                    && hotspot.State == HotspotState.Enemy
                    && hotspot.EnemiesInSector.Count() > 0)
                {
                    // The pass that respects walls runs first, and the pass that ignores them runs
                    // only if it finds nothing, so a threat is still reported when walls block
                    // every breach.
                    IBattleState mostVulnerableBattle = FindWhereEnemiesWouldAttackFromHotspot(hotspot, false);
                    // if no breach is possible because of walls,
                    // try again ignoring them
                    if (mostVulnerableBattle == null)
                    {
                        mostVulnerableBattle = FindWhereEnemiesWouldAttackFromHotspot(hotspot, true);
                    }
                    // only yield if there is someone to battle
                    if (mostVulnerableBattle != null)
                    {
                        yield return mostVulnerableBattle;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares for saving. It stores the extra-data bag, registers this object with the
        /// gatherer, flattens triggers and spawners into string arrays, and replaces the hotspot
        /// states with gatherer ids. The lists themselves are excluded from XML, so Serialize would
        /// lose them without this step.
        /// </summary>
        public override void VisitBeforeSerialization(GameObjectsGatherer gatherer, SerializationType serializationType)
        {
            _savedData.ExtraData = GetBagForSerialization();

            gatherer.AddObject(this, false);
            _savedData.SerializedTriggerTypes = Serializer.SerializeStatelessObjectList<ITrigger>(_savedData.GlobalTriggers);
            _savedData.SerializedSpawnerTypes = Serializer.SerializeStatelessObjectList<ISpawner>(_savedData.DefaultSpawners);
            // The ids are resolved back into hotspot states through GetObjectsById in
            // VisitAfterDeserialization.
            _savedData.HotspotsIds = SerializableGameObjectBase.VisitObjectsAndGetIdList(gatherer, _savedData.HotspotsData);
        }

        /// <summary>
        /// Undoes VisitBeforeSerialization once Deserialize has filled the save data. It rebuilds
        /// the trigger, spawner and hotspot lists from their strings and ids, then restores the
        /// extra-data bag; the hotspot states are looked up by id in gameObjects.
        /// </summary>
        public override void VisitAfterDeserialization(GameObjectsGatherer gameObjects, SerializationType serializationType)
        {
            _savedData.GlobalTriggers = new List<ITrigger>(Serializer.DeserializeStatelessObjectList<ITrigger>(_savedData.SerializedTriggerTypes));
            _savedData.DefaultSpawners = new List<ISpawner>(Serializer.DeserializeStatelessObjectList<ISpawner>(_savedData.SerializedSpawnerTypes));
            _savedData.HotspotsData = new List<HotspotDataState>(gameObjects.GetObjectsById<HotspotDataState>(_savedData.HotspotsIds));

            SetBagAfterSerialization(_savedData.ExtraData);
        }


        // Spawners

        public List<ISpawner> DefaultSpawners
        {
            get
            {
                return _savedData.DefaultSpawners;
            }
        }

        /// <summary>
        /// Matches the runtime type exactly, so a subclass of type does not match; returns the
        /// first match, or null.
        /// </summary>
        public ISpawner GetDefaultSpawnerForType(Type type)
        {
            foreach (ISpawner spawner in DefaultSpawners)
            {
                if (spawner.GetType() == type)
                {
                    return spawner;
                }
            }
            return null;
        }

        /// <summary>
        /// The Contains check makes adding the same spawner twice a no-op. DefaultSpawners hands
        /// out the live list, so callers can also change it directly.
        /// </summary>
        public void AddDefaultSpawner(ISpawner spawner)
        {
            if (!DefaultSpawners.Contains(spawner))
            {
                DefaultSpawners.Add(spawner);
            }
        }

        /// <summary>
        /// Removing a spawner that is not in the list does nothing.
        /// </summary>
        public void RemoveDefaultSpawner(ISpawner spawner)
        {
            DefaultSpawners.Remove(spawner);
        }

        // Triggers

        public List<ITrigger> GlobalTriggers
        {
            get
            {
                return _savedData.GlobalTriggers;
            }
        }

        /// <summary>
        /// Same exact-type lookup as GetDefaultSpawnerForType, over the global triggers.
        /// </summary>
        public ITrigger GetGlobalTriggerForType(Type type)
        {
            foreach (ITrigger trigger in GlobalTriggers)
            {
                if (trigger.GetType() == type)
                {
                    return trigger;
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores a trigger already in the list, so each instance is held at most once.
        /// </summary>
        public void AddGlobalTrigger(ITrigger trigger)
        {
            if (!GlobalTriggers.Contains(trigger))
            {
                GlobalTriggers.Add(trigger);
            }
        }

        public void RemoveGlobalTrigger(ITrigger trigger)
        {
            GlobalTriggers.Remove(trigger);
        }

        // DataState

        public override void Serialize(System.Xml.XmlWriter writer, SerializationType serializationType)
        {
            // Writes the save data alone; the lists marked XmlIgnore are saved only through the
            // strings and ids filled in VisitBeforeSerialization.
            Serializer.SerializeObject(_serializer, writer, _savedData);
        }

        /// <summary>
        /// Replaces the save data with the parsed XML and takes on the given id. The ignored lists
        /// keep their empty initial values until VisitAfterDeserialization rebuilds them.
        /// </summary>
        public override void Deserialize(StringReader sr, int id, SerializationType serializationType)
        {
            UniqueId = id;
            _savedData = (FloorStateSaveData)Serializer.DeserializeObject(_serializer, sr);
        }

        /// <summary>
        /// Starts a floor from scratch, timed under the label LoadFloor: new save data holding one
        /// DefaultSpawner and the map name. Earlier hotspot data is discarded, so the next
        /// SetupCollidersAndScripts treats every hotspot as new.
        /// </summary>
        public void LoadFloor(string mapName)
        {
            using (new ProfileTimer("LoadFloor"))
            {
                _savedData = new FloorStateSaveData();
                _savedData.DefaultSpawners.Add(new DefaultSpawner());
                _savedData.MapName = mapName;
            }
        }

        /// <summary>
        /// Builds the key used to match scene hotspots to saved states. Map Keep, with hotspot Door
        /// under Room under root Level, linked to Gate as MainSector, gives Door_Gate_MainSector,
        /// then Room/Door_Gate_MainSector, then Level/Room/Door_Gate_MainSector, and finally
        /// Keep/Level/Room/Door_Gate_MainSector.
        /// </summary>
        public static string GetHotspotUniqueName(Hotspot hotspot, string mapName, HotspotType hotspotType) 
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(hotspot.name);
            sb.Append("_");
            sb.Append(hotspot.LinkedObject.name);
            sb.Append("_");
            sb.Append(hotspotType.ToString());
            for (Transform parent = hotspot.transform.parent; parent != null; parent = parent.parent)
            {
                sb.Insert(0, "/");
                sb.Insert(0, parent.gameObject.name);
            }
            sb.Insert(0, "/");
            sb.Insert(0, mapName);
            return sb.ToString();
        }

        /// <summary>
        /// Compares without regard to case and returns the first match or null, so keys that differ
        /// only in letter case count as the same hotspot.
        /// </summary>
        private HotspotDataState FindHotspotDataState(string name)
        {
            foreach (HotspotDataState hotspot in _savedData.HotspotsData)
            {
                if (string.Compare(hotspot._savedData.HotspotName, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return hotspot;
                }
            }
            return null;
        }

        /// <summary>
        /// Run after each new hotspot state is added; asserts that every stored name is set and
        /// distinct, using the list's case-sensitive Contains.
        /// </summary>
        private void EnsureUniqueHotspotNames()
        {
            List<string> names = new List<string>();
            foreach (HotspotDataState hotspot in _savedData.HotspotsData)
            {
                DebugUtils.Assert((hotspot._savedData.HotspotName != null), "HotspotDataState without a name!");
                DebugUtils.Assert(!names.Contains(hotspot._savedData.HotspotName), "2 hotspots with the same name!");
                names.Add(hotspot._savedData.HotspotName);
            }
        }

        /// <summary>
        /// Needs the save data in place for the map name and the stored hotspot states. It runs in
        /// three phases: attach and link the sectors, attach the hotspots and bind or create their
        /// states, then cache the hotspots, finish the new ones and place the characters.
        /// </summary>
        public void SetupCollidersAndScripts()
        {
            List<SectorInternal> sectors = new List<SectorInternal>();
            // find all sectors first
            Sector[] foundSectors = UnityEngine.Object.FindObjectsOfType<Sector>();
            foreach (Sector foundSector in foundSectors)
            {
                // Every sector gets its component before any link is made, so the GetComponent
                // call below also finds sectors that come later in the array.
                SectorInternal sectorInternal = foundSector.gameObject.AddComponent<SectorInternal>();
                sectorInternal.Setup();

                sectors.Add(sectorInternal);
            }
            // then set the links
            foreach (SectorInternal sectorInternal in sectors)
            {
                if (sectorInternal.SectorComponent.LinkedSectors != null)
                {
                    foreach (GameObject linkedSectorObject in sectorInternal.SectorComponent.LinkedSectors)
                    {
                        if (linkedSectorObject != null)
                        {
                            SectorInternal linkedSector = linkedSectorObject.GetComponent<SectorInternal>();
                            if (linkedSector == null)
                            {
                                DebugUtils.LogError("Trying to link to an invalid sector object (no sector script found): {0}", linkedSectorObject.name);
                                continue;
                            }

                            // Links are made symmetric and free of duplicates: whether A lists B,
                            // B lists A, or both, each ends up holding exactly one entry for the
                            // other.
                            if (!sectorInternal._linkedSectors.Contains(linkedSector))
                            {
                                sectorInternal._linkedSectors.Add(linkedSector);
                            }
                            if (!linkedSector._linkedSectors.Contains(sectorInternal))
                            {
                                linkedSector._linkedSectors.Add(sectorInternal);
                            }
                        }
                    }
                }
            }

            List<HotspotInternal> newHotspots = new List<HotspotInternal>();
            Hotspot[] foundHotspots = UnityEngine.Object.FindObjectsOfType<Hotspot>();
            foreach (Hotspot foundHotspot in foundHotspots)
            {
                HotspotInternal hotspot = foundHotspot.gameObject.AddComponent<HotspotInternal>();
                if (hotspot.LinkedSector == null)
                {
                    Debug.LogError(string.Format("Found hotspot without a sector!: {0}", hotspot.gameObject.name), hotspot.gameObject);
                }

                // check whether the hotspot is the main hotspot or not
                if (hotspot.LinkedSector.gameObject == foundHotspot.LinkedObject)
                {
                    hotspot.HotspotType = HotspotType.MainSector;
                }
                else
                {
                    hotspot.HotspotType = HotspotType.SpecialBuilding;
                }

                // if it's a new hotspot, create a data state for it
                string uniqueName = FloorManager.GetHotspotUniqueName(foundHotspot, _savedData.MapName, hotspot.HotspotType);
                HotspotDataState dataState = FindHotspotDataState(uniqueName);
                // No stored state under this key means the hotspot is new. It is initialised, its
                // state is appended to the saved list, and it is queued for PostInitFirstTime;
                // otherwise the saved state is attached to it.
                if (dataState == null)
                {
                    hotspot.InitFirstTime(uniqueName);
                    newHotspots.Add(hotspot);
                    _savedData.HotspotsData.Add(hotspot.GetDataState());
                    EnsureUniqueHotspotNames();
                }
                else
                {
                    hotspot.SetDataState(dataState);
                }

                // If several hotspots are flagged as starting, the last one found wins.
                if (hotspot.HotspotComponent.StartingHotspot)
                {
                    StartingHotspot = hotspot;
                }

                hotspot.Setup();
            }

            // Filled only once every Hotspot has its HotspotInternal, so the post-init and
            // character placement below run with all hotspots already set up.
            _mapHotspots = GameObject.FindObjectsOfType<HotspotInternal>();

            foreach (HotspotInternal newHotspot in newHotspots)
            {
                newHotspot.PostInitFirstTime();
            }

            foreach (HotspotInternal internalHotspot in _mapHotspots)
            {
                internalHotspot.SetupCharactersLocation();
            }

            // The hotspot set has just been rebuilt, so any cached bounds are dropped.
            InvalidateFloorDimensions();
        }

        /// <summary>
        /// Uses the StartingHotspot chosen in SetupCollidersAndScripts; if no hotspot was flagged
        /// it stays null and this throws.
        /// </summary>
        public void FocusOnStartingRoom()
        {
            // scroll to the initial starting position
            GameManager.Instance.CameraPosition = StartingHotspot.transform.position;
        }

        /// <summary>
        /// Clears both cached rectangles so that the next GetNavigableFloorDimensions call
        /// recomputes them.
        /// </summary>
        public void InvalidateFloorDimensions()
        {
            _restrictedFloorDimensions = null;
            _wholeFloorDimensions = null;
        }

        /// <summary>
        /// Computes lazily and caches one rectangle per mode: all main sectors, or only those that
        /// are not foggy. Nothing refreshes the cache except InvalidateFloorDimensions.
        /// </summary>
        public Rect GetNavigableFloorDimensions(bool wholeFloor) 
        {
            if (wholeFloor)
            {
                if (!_wholeFloorDimensions.HasValue)
                {
                    _wholeFloorDimensions = GetNavigableFloorDimensionsInternal(true);
                }
                return _wholeFloorDimensions.Value;
            }
            else
            {
                if (!_restrictedFloorDimensions.HasValue)
                {
                    _restrictedFloorDimensions = GetNavigableFloorDimensionsInternal(false);
                }
                return _restrictedFloorDimensions.Value;
            }
        }

        /// <summary>
        /// Seeds from the first qualifying sector so the default origin bounds are left out, then
        /// encapsulates the rest. With no qualifying sector the zero-sized default is returned.
        /// Only x and y are kept: bounds (0,0)-(10,4) and (5,2)-(20,8) give Rect(0,0,20,8).
        /// </summary>
        private Rect GetNavigableFloorDimensionsInternal(bool wholeFloor)
        {
            bool firstTime = true;
            Bounds allSectorsBounds = new Bounds();
            foreach (HotspotInternal hotspot in _mapHotspots)
            {
                if (hotspot.HotspotType == HotspotType.MainSector)
                {
                    if (!wholeFloor && hotspot.IsFoggy)
                    {
                        continue;
                    }
                    if (firstTime) 
                    {
                        allSectorsBounds = hotspot.LinkedSector.SectorBoundaries;
                        firstTime = false;
                    }
                    else
                    {
                        allSectorsBounds.Encapsulate(hotspot.LinkedSector.SectorBoundaries);
                    }
                }
            }

            // we return a Rect instead of Bounds to make easier comparissons
            return new Rect(allSectorsBounds.min.x, allSectorsBounds.min.y, allSectorsBounds.size.x, allSectorsBounds.size.y);
        }

        private static string FloorPathShortPrefix
        {
            get { return "FloorData/"; }
        }

        /// <summary>
        /// Resources.Load path without extension; floor Keep gives FloorData/Keep.
        /// </summary>
        private static string GetUnityRelativePath(string floorName)
        {
            return FloorPathShortPrefix + floorName;
        }

        // doesn't include the .xml extension
        private string GetUnityRelativePath()
        {
            return FloorPathShortPrefix + GetFloorDataFileNameNoExtension();
        }

        /// <summary>
        /// Absolute folder built from Application.dataPath, used for directory listing and the full
        /// file path.
        /// </summary>
        private static string FloorPathFullPrefix
        {
            get { return Application.dataPath + "/Resources/" + FloorPathShortPrefix; }
        }

        /// <summary>
        /// Map Keep gives dataPath/Resources/FloorData/Keep.xml.
        /// </summary>
        private string GetExternalFullPath()
        {
            return FloorPathFullPrefix + GetFloorDataFileNameWithExtension();
        }

        private string GetFloorDataFileNameWithExtension()
        {
            return string.Format("{0}{1}", GetFloorDataFileNameNoExtension(), ".xml");
        }

        private string GetFloorDataFileNameNoExtension()
        {
           return _savedData.MapName;
        }

        public void SaveFloorData()
        {
            throw new Exception("Can only save floor map in editor mode!");
        }

        /// <summary>
        /// Lists the files directly inside the floor folder, skips names ending in meta, and yields
        /// each name without its extension. Directory.GetFiles throws if the folder is missing.
        /// </summary>
        public static IEnumerable<string> GetAvailableFloors()
        {
            string[] allFiles = Directory.GetFiles(FloorPathFullPrefix);
            foreach (string file in allFiles)
            {
                if (!file.EndsWith("meta"))
                {
                    yield return Path.GetFileNameWithoutExtension(file);
                }
            }
        }

        /// <summary>
        /// Resources.Load takes the path without .xml; the parsed document is handed to
        /// FloorSerializer, which fills this manager.
        /// </summary>
        private void LoadFloorData(string floorName)
        {
            FloorSerializer floorSerializer = new FloorSerializer();
            TextAsset assets = Resources.Load<TextAsset>(GetUnityRelativePath(floorName));
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(assets.text);

            floorSerializer.LoadFloorData(xmlDoc, this);
        }

        #region Variables

        #region Utility

        /// <summary>
        /// Set in SetupCollidersAndScripts and read by FocusOnStartingRoom.
        /// </summary>
        [DoNotPersist]
        public HotspotInternal StartingHotspot = null;

        /// <summary>
        /// Cache for the rectangle that skips foggy sectors; null means it has not been computed or
        /// was invalidated.
        /// </summary>
        [DoNotPersist]
        private Rect? _restrictedFloorDimensions = null;

        /// <summary>
        /// Cache for the rectangle covering all main sectors, with the same null rule.
        /// </summary>
        [DoNotPersist]
        private Rect? _wholeFloorDimensions = null;

        #endregion

        #endregion

    }
}
