/*
 * Holds one character's persistent state, covering starting info, stats, health, level, HP, XP and
 * equipped items, and the rules for levelling, equipping and dying. Everything saved lives in a
 * CharacterStateSaveData written as XML; logic, textures, location and the stat wrapper are
 * rebuilt rather than stored. A new character is built from its ICharacterLogic, which supplies
 * starting info and custom level-up steps. A loaded character recreates that logic from the saved
 * type name in VisitAfterDeserialization. HP is kept between zero and the item-modified Combat
 * stat, because damage, levelling and equipping all pass through the CurrentHP setter.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using IxveVel.Public;
using IxveVel.InternalGameCode.Serialization;
using System.Xml;
using IxveVel.InternalGameCode.Utils;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    /// <summary>
    /// Only the public fields are written. The reference fields marked XmlIgnore travel as the id
    /// fields next to them, which the visitor methods fill in and resolve.
    /// </summary>
    [XmlRoot("SaveData")]
    public class CharacterStateSaveData : ISavedGameData
    {
        public string ConfigurationType;
        public CharacterStartingInfo CharacterInfo;
        public CharacterRawFloatStats CurrentStats;
        public CharacterHealth CharacterHealth;
        public int CharacterLevel;
        public int CurrentHP;
        public int XP;
        public int TurnWhereGotInjured;

        [XmlIgnore]
        public List<ItemStateInternal> EquippedItems = new List<ItemStateInternal>();
        public List<int> EquippedItemsId;

        [XmlIgnore]
        public HotspotDataState HotspotDataAtTheStartOfTheTurn;
        public int HotspotDataIdAtTheStartOfTheTurn;

        /// <summary>
        /// A snapshot of the extra data bag, refreshed just before each save.
        /// </summary>
        [XmlArrayItem("Entry")]
        public List<Tuplet<string, object>> ExtraData;
    }

    public class CharacterStateInternal : DataState, ICharacterState
    {
        [DoNotPersist]
        CharacterHostComponent _location;

        CharacterStateSaveData _savedData;

        [DoNotPersist]
        ICharacterLogic _characterLogic;

        [DoNotPersist]
        Texture _fullBodyTexture;

        [DoNotPersist]
        Texture _faceTexture;

        [DoNotPersist]
        Sprite _faceSprite;

        [DoNotPersist]
        static XmlSerializer _serializer = new XmlSerializer(typeof(CharacterStateSaveData), string.Empty);

        [DoNotPersist]
        CharacterStatistics _stats;

        public CharacterStateInternal() : base()
        {

        }

        /// <summary>
        /// Static, so shared by every character: the number of special-character deaths whose
        /// dialogs have not yet run their end action.
        /// </summary>
        public static int QueueForLosingConditionWhenSpecialCharactersDie=0;

        #region CharacterLocationInterface
        public CharacterHostComponent Location { get { return _location; } }
        public UntranslatedText DisplayLocation { get { return UntranslatedText.CreateFakeText(_location != null ? _location.name : "-"); } }
        public int TurnWhereGotInjured { get { return _savedData.TurnWhereGotInjured; } set { _savedData.TurnWhereGotInjured = value; } }
        #endregion

        public ICharacterLogic CharacterLogic
        {
            get
            {
                return _characterLogic;
            }

            private set
            {
                _characterLogic = value;
            }
        }

        /// <summary>
        /// Stored as the hotspot's data state so that it can be saved by id; the getter reads back
        /// the hotspot linked to that state.
        /// </summary>
        public HotspotInternal LocationAtTheStartOfTheTurn { get { return _savedData.HotspotDataAtTheStartOfTheTurn.LinkedHotspot; } set { _savedData.HotspotDataAtTheStartOfTheTurn = value.GetDataState(); } }

        /// <summary>
        /// Links the logic to this state before asking it for starting info. Fresh save data has
        /// CharacterLevel 0, so AutoLevel applies every level from 1 up to the starting level. HP
        /// is set to full Combat only afterwards, once the last level's stats are in place.
        /// </summary>
        public CharacterStateInternal(ICharacterLogic logic)
            : this()
        {
            CharacterLogic = logic;
            CharacterLogic.CharacterState = this;

            _savedData = new CharacterStateSaveData();
            _savedData.CharacterInfo = CharacterLogic.GenerateCharacterStartingInfo();
            _savedData.CurrentStats = _savedData.CharacterInfo.StartingStats;
            _savedData.CharacterHealth = CharacterHealth.Healthy;
            AutoLevel(_savedData.CharacterInfo.CharacterLevel);
            this.CurrentHP = Stats.Combat;

            PostInit();
        }

        /// <summary>
        /// When the host changes, the old hotspot drops this character from its tasks and both
        /// hosts refresh their tokens. _location is assigned before either refresh runs. Passing
        /// the current host again does nothing.
        /// </summary>
        public void SetLocation(CharacterHostComponent host)
        {
            if (host != _location)
            {
                var previousHost = _location;
                _location = host;
                if (previousHost != null)
                {
                    var previousHotspot = previousHost as HotspotInternal;
                    if (previousHotspot != null)
                    {
                        previousHotspot.RemoveCharacterFromTasks(this);
                    }
                    previousHost.UpdateCharacterTokens();
                }
                UpdateCharacterTokensAtLocation();
            }
        }

        public IHotspotState GetLocation()
        {
            return (IHotspotState)Location;
        }

        #region Stats & XP
        public int CurrentHP
        {
            get { return _savedData.CurrentHP; }
            set
            {
                // The upper bound is the item-modified Combat, so a value of 12 with Combat 10 is
                // stored as 10.
                value = Mathf.Clamp(value, 0, Stats.Combat);

                _savedData.CurrentHP = value;
            }
        }

        void UpdateCharacterTokensAtLocation()
        {
            if (_location != null)
            {
                _location.UpdateCharacterTokens();
            }
        }

        public int CharacterLevel
        {
            get { return _savedData.CharacterLevel; }
        }

        public int XP
        {
            get { return _savedData.XP; }
            private set { _savedData.XP = value; }
        }

        /// <summary>
        /// Returns the total XP needed to reach a level, or -1 when the level is above the map's
        /// cap or past the end of the table. Level 1 needs 0, and level n reads entry n-2, so level
        /// 2 uses the first entry.
        /// </summary>
        private int GetXPRequirementsForLevel(int level)
        {
            if (level == 1)
            {
                return 0;
            }
            if (level > GameConfig.GetLevelCapForMap(GameManager.Instance.CurrentMapLevel))
            {
                return -1;
            }
                int index = level - 2;
            if (GameConfig.XPNeededPerLevels.Length > index)
            {
                    return GameConfig.XPNeededPerLevels[index];
            }
            else
            {
                return -1;
            }
        }

        public int XPNeededForCurrentLevel
        {
            get
            {
                if (CharacterLevel == 1)
                {
                    return 0;
                }


                // Every level above 1 must have a positive requirement; a -1 here means the
                // current level has no table entry.
                int xpRequirement = GetXPRequirementsForLevel(CharacterLevel);
                DebugUtils.Assert(xpRequirement > 0, "Invalid XP requirement!");
                return xpRequirement;
            }
        }

        public int XPNeededForNextLevel
        {
            get
            {
                // A result of -1 marks the cap, which stops the level-up loop in GainXP.
                return GetXPRequirementsForLevel(CharacterLevel + 1);
            }
        }

        /// <summary>
        /// Lazily yields the tasks this character can be given. Basic tasks appear only when asked
        /// for, and garrison and attack are always among them. Every other task needs its matching
        /// stat above zero, and the advanced ones also need the unlock level from GameConfig.
        /// </summary>
        public IEnumerable<BaseMapTask> GetAvailableTasksForCharacter(bool showBasicTasks)
        {
            if (showBasicTasks)
            {
                yield return new GarrisonMapTask();
                yield return new AttackMapTask();

                if (_characterLogic.CharacterState.Stats.Leadership > 0)
                {
                    yield return new GainSectorWithLeadershipMapTask();
                }

                if (_characterLogic.CharacterState.Stats.Mechanics > 0)
                {
                    yield return new FortifyMapTask();
                }

                if (_characterLogic.CharacterState.Stats.Medicine > 0)
                {
                    yield return new MedicMapTask();
                }
            }

            if (_characterLogic.CharacterState.Stats.Mechanics > 0 && _characterLogic.CharacterState.CharacterLevel >= GameConfig.LevelAtWhichBombardmentIsUnlocked)
            {
                yield return new BombardmentMapTask();
            }

            if (_characterLogic.CharacterState.Stats.Mechanics > 0 && _characterLogic.CharacterState.CharacterLevel >= GameConfig.LevelAtWhichCraftingIsUnlocked)
            {
                yield return new CraftingMapTask();
            }

            if (_characterLogic.CharacterState.Stats.Medicine > 0 && _characterLogic.CharacterState.CharacterLevel >= GameConfig.LevelAtWhichOverseerIsUnlocked)
            {
                yield return new FlashFortifyMapTask();
            }

            if (_characterLogic.CharacterState.Stats.Leadership > 0 && _characterLogic.CharacterState.CharacterLevel >= GameConfig.LevelAtWhichMilitiaIsUnlocked)
            {
                yield return new MilitiaMapTask();
            }


        }

        /// <summary>
        /// Adds XP and applies as many level-ups as it covers. Suppose the table starts 100 and
        /// 250: a level 1 character at 90 XP that gains 200 reaches 290 and goes to level 2 and
        /// then 3 in one call. It stops once the next requirement is higher or -1. Only one dialog
        /// is queued, however many levels were gained.
        /// </summary>
        public void GainXP(int amount)
        {
            //NO XP in tutorial
            if (GameManager.Instance.IsTutorialMap)
            {
                return;
            }

            XP = XP + amount;

            bool levelledUp = false;
            while (XPNeededForNextLevel > 0 && XP >= XPNeededForNextLevel)
            {
                levelledUp = true;
                // The level is incremented before ApplyLevelUp, so the loop condition then reads
                // the following level's requirement.
                ApplyLevelUp(++_savedData.CharacterLevel);
            }

            if (levelledUp)
            {
                // At most one task is announced: the first branch whose unlock level equals the
                // new level exactly and whose archetype matches.
                BaseMapTask newTask = null;
                if (CharacterLevel == GameConfig.LevelAtWhichBombardmentIsUnlocked && CharacterInfo.Archetype == GenericCharacterArchetype.Mechanic)
                {
                    newTask = new BombardmentMapTask();
                }
                else if (CharacterLevel == GameConfig.LevelAtWhichCraftingIsUnlocked && CharacterInfo.Archetype == GenericCharacterArchetype.Mechanic)
                {
                    newTask = new CraftingMapTask();
                }
                else if (CharacterLevel == GameConfig.LevelAtWhichMilitiaIsUnlocked && CharacterInfo.Archetype == GenericCharacterArchetype.Leader)
                {
                    newTask = new MilitiaMapTask();

                }
                else if (CharacterLevel == GameConfig.LevelAtWhichOverseerIsUnlocked && CharacterInfo.Archetype == GenericCharacterArchetype.Medic)
                {
                    newTask = new FlashFortifyMapTask();

                }

                string newTaskDescription = " ";
                if (newTask != null)
                {
                    newTaskDescription = Text.Get("UnlockedNewTask").Translate();
                }
                var LevelUpDialog = new ReportDialogScreen(Text.Get("LevelUpTask", CharacterLevel, CharacterScreenScript.GetCharacterLevelDescription(this), newTaskDescription), this);
                if (newTask != null)
                {
                    LevelUpDialog.tokenSkillTexture = newTask.TaskSprite.texture;
                }

                LevelUpDialog.IsNewSkillUnlocked = newTask != null;
                LevelUpDialog.ReportImage = FaceTexture;
                ISoundObject playingSoundFx = null;
                // Both actions share the captured sound handle, so the sound started when the
                // dialog opens is the one stopped when it closes.
                LevelUpDialog.SpecialStartAction = () =>
                {
                    playingSoundFx = GameState.Instance.PlaySoundFX(SoundsConfig.LevelUpSound());
                };
                LevelUpDialog.SpecialEndAction = () =>
                               {
                                   GameState.Instance.StopSoundFX(playingSoundFx);
                               };
                GameState.Instance.QueueStoryDialog(LevelUpDialog);
            }

            // At the cap, XP is pinned to the current level's requirement and any surplus is
            // dropped.
            if (XPNeededForNextLevel == -1)
            {
                XP = XPNeededForCurrentLevel;
            }
            
        }

        /// <summary>
        /// Applies each level above the stored one in turn, up to targetLevel; a target at or below
        /// the current level changes nothing.
        /// </summary>
        public void AutoLevel(int targetLevel)
        {
            if (targetLevel <= _savedData.CharacterLevel)
            {
                return;
            }

            for (int level = _savedData.CharacterLevel + 1; level <= targetLevel; level++)
            {
                ApplyLevelUp(level);
            }
        }

        /// <summary>
        /// Raises stats by the archetype's GameConfig rule and then the logic's CustomLevelUp. Any
        /// Combat gain is added to HP, so a wounded character keeps the same deficit: at 6 of 10
        /// HP, Combat rising to 12 gives 8 HP.
        /// </summary>
        private void ApplyLevelUp(int level)
        {
            //Update #Health
            int prevModifiedCombat = Stats.Combat;

            //Update #Stats
            switch (_savedData.CharacterInfo.Archetype)
            {
                case GenericCharacterArchetype.Combatant:
                    GameConfig.LevelUpCombatant(level, this);
                    break;
                case GenericCharacterArchetype.Leader:
                    GameConfig.LevelUpLeader(level, this);
                    break;
                case GenericCharacterArchetype.Mechanic:
                    GameConfig.LevelUpMechanic(level, this);
                    break;
                case GenericCharacterArchetype.Medic:
                    GameConfig.LevelUpAcademic(level, this);
                    break;
                default:
                    throw new System.Exception("Unhandled character archetype!");
            }

            CharacterLogic.CustomLevelUp(level);

            int newModifiedCombat = Stats.Combat;
            CurrentHP = CurrentHP + (newModifiedCombat - prevModifiedCombat);
            // The level is stored before XPNeededForCurrentLevel is read, so XP is raised to at
            // least this level's requirement and an auto-levelled character starts with the XP of
            // its level.
            _savedData.CharacterLevel = level;

            XP = Mathf.Max(XP, XPNeededForCurrentLevel);
        }

        /// <summary>
        /// Writes the raw stat through the statistics wrapper, which caps it; item modifiers are
        /// not touched.
        /// </summary>
        public void SetStat(Stat stat, int value)
        {
            Stats.SetStat(stat, value);
        }

        public void IncrementStat(Stat stat, int amount)
        {
            Stats.AddToStat(stat, amount);
        }
        #endregion

        //
        //  Serialization
        //

        #region Serialization

        public override void VisitBeforeSerialization(GameObjectsGatherer gatherer, SerializationType serializationType)
        {
            //Save Extra bag content
            _savedData.ExtraData = GetBagForSerialization();

            // The logic's full type name is saved so that VisitAfterDeserialization can recreate
            // it.
            _savedData.ConfigurationType = CharacterLogic.GetType().FullName;

            gatherer.AddObject(this, false);
            // Object references are replaced by gatherer ids, since the XML holds only the id
            // fields.
            _savedData.EquippedItemsId = VisitObjectsAndGetIdList<ItemStateInternal>(gatherer, _savedData.EquippedItems);
            _savedData.HotspotDataIdAtTheStartOfTheTurn = VisitObjectAndGetId(gatherer, _savedData.HotspotDataAtTheStartOfTheTurn);

        }

        /// <summary>
        /// The logic is rebuilt from the saved type name with a parameterless constructor and
        /// linked back to this state. Item and hotspot ids are then resolved into objects through
        /// the gatherer.
        /// </summary>
        public override void VisitAfterDeserialization(GameObjectsGatherer gameObjects, SerializationType serializationType)
        {
            //Create logic BEFORE setting attributes because the attribute could depend on the logic
            CharacterLogic = (ICharacterLogic)System.Activator.CreateInstance(System.Type.GetType(_savedData.ConfigurationType));
            CharacterLogic.CharacterState = this;

            _savedData.EquippedItems = new List<ItemStateInternal>(gameObjects.GetObjectsById<ItemStateInternal>(_savedData.EquippedItemsId));
            _savedData.HotspotDataAtTheStartOfTheTurn = gameObjects.GetObjectById<HotspotDataState>(_savedData.HotspotDataIdAtTheStartOfTheTurn);

            //Load Extra bag content
            SetBagAfterSerialization(_savedData.ExtraData);
        }

        /// <summary>
        /// Looks up the textures and face sprite in CharacterTexturesCache by the character's image
        /// path. The constructor calls it, and none of these fields are saved.
        /// </summary>
        public override void PostInit()
        {
            string path = CharacterInfo.FullImagePath;
            _fullBodyTexture = CharacterTexturesCache.GetFullBodyTexture(path);
            _faceTexture = CharacterTexturesCache.GetFaceTexture(path);
            _faceSprite = CharacterTexturesCache.GetFaceSprite(path);
        }

        public override void Serialize(XmlWriter writer, SerializationType serializationType)
        {
            Serializer.SerializeObject(_serializer, writer, _savedData);
        }

        /// <summary>
        /// Restores the id and replaces the save data as a whole; the logic and the object
        /// references are left to VisitAfterDeserialization.
        /// </summary>
        public override void Deserialize(StringReader sr, int id, SerializationType serializationType)
        {
            UniqueId = id;
            _savedData = (CharacterStateSaveData)Serializer.DeserializeObject(_serializer, sr);
        }
        #endregion // Serialization
        //
        // Accessors.
        //

        #region Accessors
        public ICharacterStatistics Stats
        {
            get
            {
                // Created once on first use and then reused for every later read.
                if (_stats == null)
                { _stats = new CharacterStatistics(new CharacterRoundedIntStats(_savedData.CurrentStats), this); }
                return _stats;
            }
        }

        public CharacterStartingInfo CharacterInfo
        {
            get { return _savedData.CharacterInfo; }
        }

        public Texture FullBodyTexture { get { return _fullBodyTexture; } }
        public Texture FaceTexture { get { return _faceTexture; } }
        public Sprite FaceSprite { get { return _faceSprite; } }

        public CharacterHealth Health { get { return _savedData.CharacterHealth; } }
        #endregion

        //
        // Game stuff.
        //

        #region GameFunctions

        public void ModifyHPs(int amount)
        {
            // Goes through the clamped setter, so damage stops at 0 and healing stops at Combat.
            CurrentHP = CurrentHP + amount;
        }

        /// <summary>
        /// A special character adds to the shared counter before its death dialog is set up. When a
        /// death dialog ends with the counter at 1, defeat is forced; with a higher count it only
        /// counts down. Two special deaths put 2 on the counter: the first dialog to end lowers it
        /// to 1, and the second forces defeat.
        /// </summary>
        public void Kill()
        {
            if (_characterLogic.IsSpecial)
                //If special character die, you lose, at the end of dialog, we need to have a losing screen
            {
                QueueForLosingConditionWhenSpecialCharactersDie++;
            }

            new ReportDialogScreen(Text.Get("CharacterDeathText", CharacterInfo.FullName.Translate()))
                      {
                          ReportImage = FaceTexture,
                          IsDeathScreen = true,
                          SpecialEndAction = () =>
                                                 {
                                                     DebugUtils.Assert(QueueForLosingConditionWhenSpecialCharactersDie >= 0, "Should never be under 0.");
                                                     if (QueueForLosingConditionWhenSpecialCharactersDie >= 1)
                                                     {
                                                         if (QueueForLosingConditionWhenSpecialCharactersDie == 1)
                                                         {
                                                             GameManager.Instance.ForceDefeat();
                                                         }
                                                         QueueForLosingConditionWhenSpecialCharactersDie--;
                                                     }
                                                 }
                      }.ShowLastOne();

            DebugUtils.GameplayInfo("{0} got KILLED", CharacterInfo.FullName.Translate());
            // After the dialog is set up, the character is marked dead, its items go back to the
            // global inventory and it is removed from the game.
            _savedData.CharacterHealth = CharacterHealth.Dead;

            UnequipAll();
            GameManager.Instance.RemovePerson(this);
        }

        //Warning, the InventoryScreenScript rely on the fact that CharacterStateInternal handles the following 6 methods properly
        //Do not try and put the XXXItem functions in inventory.
        public IItemState GetCombatItem()
        {
            // Returns the first combat item found, or null when none is equipped; GetUtilityItem
            // does the same for non-combat items.
            foreach (var equippedItem in _savedData.EquippedItems)
            {
                if (equippedItem.IsCombatItem)
                {
                    return equippedItem;
                }
            }
            return null;
        }

        public IItemState GetUtilityItem()
        {
            foreach (var equippedItem in _savedData.EquippedItems)
            {
                if (!equippedItem.IsCombatItem)
                {
                    return equippedItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Any current combat item goes back to the global inventory before the new one is
        /// equipped.
        /// </summary>
        public void SetCombatItem(IItemState item)
        {
            DebugUtils.Assert(item.IsCombatItem, "Calling 'SetCombatItem' with non-combat item!");

            var prevCombatItem = GetCombatItem();
            if (prevCombatItem != null)
            {
                UnequipItem(prevCombatItem);
            }
            EquipItem(item);
        }

        public void SetUtilityItem(IItemState item)
        {
            DebugUtils.Assert(!item.IsCombatItem, "Calling 'SetUtilityItem' with combat item!");

            var prevUtilityItem = GetUtilityItem();
            if (prevUtilityItem != null)
            {
                UnequipItem(prevUtilityItem);
            }
            EquipItem(item);
        }

        public IEnumerable<IItemState> GetEquippedItems()
        {
            foreach (var item in _savedData.EquippedItems)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Matches the exact logic type only, not subclasses; if several match, a warning is logged
        /// and the last one wins.
        /// </summary>
        public IItemState GetEquippedItem(System.Type t)
        {
            IItemState res = null;
            foreach (var item in _savedData.EquippedItems)
            {
                if (item.ItemLogic.GetType() == t)
                {
                    DebugUtils.AssertWarning(res == null, "More than 1 item found for type requested!");
                    res = item;
                }
            }
            return res;
        }

        public bool CanEquipItem(IItemState item)
        {
            return item.ItemLogic.CanBeEquipedOnCharacter(this);
        }

        /// <summary>
        /// Only an item whose primary stat is Combat counts, so a +3 Combat item gives 3 and a
        /// Mechanics item gives 0.
        /// </summary>
        private int GetHPModifiedByItem(IItemState item)
        {
            int hp = 0;
            if (item.ItemLogic.PrimaryStatModified == Stat.Combat)
            {
                hp += item.ItemLogic.PrimaryStatModifier;
            }
            return hp;
        }

        /// <summary>
        /// The item is added before HP is raised, so the clamp in CurrentHP already sees the higher
        /// Combat; the slot check also runs after the add.
        /// </summary>
        public void EquipItem(IItemState item)
        {
            _savedData.EquippedItems.Add((ItemStateInternal)item);
            GameManager.Instance.RemoveItemFromGlobalInventoryAndRefreshUI(item);
            DebugUtils.Assert(NumberOfFreeSlots >= 0, "Equipped too many items!");
            CurrentHP = CurrentHP + GetHPModifiedByItem(item);
        }

        public void UnequipItem(IItemState item)
        {
            bool removed = _savedData.EquippedItems.Remove((ItemStateInternal)item);
            DebugUtils.Assert(removed, "Removing non-equipped item!");

            GameManager.Instance.AddItemToGlobalInventoryAndRefreshUI(item);

            // Removal came first, so Combat has already dropped. HP falls by the bonus but never
            // below 1, so unequipping cannot kill.
            int newHP = Mathf.Max(CurrentHP - GetHPModifiedByItem(item), 1);
            CurrentHP = newHP;
        }

        public void UnequipAll()
        {
            //Iteration is not use because collection shrink as we remove elements
            while (_savedData.EquippedItems.Count > 0)
            {
                // Always removes the item at index 0 until the list is empty, because UnequipItem
                // shrinks the list.
                UnequipItem(_savedData.EquippedItems[0]);
            }
        }

        public int NumberOfItemSlots { get { return 2; } }

        /// <summary>
        /// Two slots minus each equipped item's SlotsNeeded; one item needing 2 slots leaves 0, and
        /// a negative value trips the check in EquipItem.
        /// </summary>
        public int NumberOfFreeSlots
        {
            get
            {
                int availableSlots = NumberOfItemSlots;
                foreach (var item in GetEquippedItems())
                {
                    availableSlots -= item.SlotsNeeded;
                }

                return availableSlots;
            }
        }

        public void UpdateCharacterName(UntranslatedText newName)
        {
            _savedData.CharacterInfo.FullName = newName;
        }
        #endregion
    }
}
