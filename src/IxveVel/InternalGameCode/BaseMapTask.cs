/*
 * Holds the shared state and lifecycle of map tasks tied to a hotspot. BaseMapTaskData keeps the
 * linked hotspot, the assigned characters and a per-turn activation flag, and it is the object
 * that gets saved. Assigning the first character triggers OnFirstAssign and an enable attempt
 * through CanEnableTask, and removing the last one disables the task. Each add or remove ends with
 * OnCharactersAssignationChangeForTask. At upkeep only enabled tasks run PerformTaskAtUpkeep, each
 * new turn clears the flag and retries enabling, and saving turns references into ids and rebuilds
 * them on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;


namespace IxveVel.InternalGameCode
{
    /// <summary>
    /// Saved state of a task: the XmlIgnore fields hold live references, while the id fields and
    /// ExtraData are what XmlSerializer writes, filled just before saving and read back after
    /// loading.
    /// </summary>
    public class BaseMapTaskData : ISavedGameData
    {
        [XmlIgnore] public HotspotInternal LinkedHotspot;
        [XmlIgnore] public List<ICharacterState> CharactersPerformingTask = new List<ICharacterState>();
        public int LinkedHotspotId;
        public List<int> CharactersPerformingTaskIds;
        [XmlArrayItem("Entry")]
        public List<Tuplet<string, object>> ExtraData;
        public bool ActivatedForTheTurn;
    }

    // DataState is not a nice solution, but it's the only way to handle object references with dynamic types as the list below includes both BaseMapTaskData and every derived types.
    // We can do it ourselves manually, but it would take a lot more code duplicated and we would basically reimplement the same behavior. 
    [XmlRoot("SaveData")]
    public abstract class BaseMapTask : DataState, IReceivesHotspotEvents
    {
        /// <summary>
        /// Replaced by the freshly deserialized object in Deserialize.
        /// </summary>
        protected BaseMapTaskData _data = new BaseMapTaskData();

        protected BaseMapTask()
        {
        }

        /// <summary>
        /// Must run before any member that reads LinkedHotspot, such as subclass tooltips, upkeep
        /// work or VisitBeforeSerialization.
        /// </summary>
        public void Setup(HotspotInternal linkedHotspot)
        {
            _data.LinkedHotspot = linkedHotspot;
        }

        /// <summary>
        /// A duplicate only trips the debug assertion and is still added. OnFirstAssign fires only
        /// when the list was empty before this call, and it runs before the sound and the change
        /// notification.
        /// </summary>
        public void AddCharacter(ICharacterState character, bool playSound)
        {

            DebugUtils.Assert(
                !_data.CharactersPerformingTask.Contains(character),
                "Trying to add a character to the same task twice!");

            bool firstAssigned = _data.CharactersPerformingTask.Count == 0;
            _data.CharactersPerformingTask.Add(character);

            if (firstAssigned)
            {
                OnFirstAssign();
            }

            if (playSound)
            {
                OnAssignPlaySound();
            }

            OnCharactersAssignationChangeForTask();
        }

        /// <summary>
        /// A character that is not assigned only logs a warning; the empty check and change
        /// notification still run, so removing from an empty task calls OnAllUnassigned again.
        /// </summary>
        public void RemoveCharacter(ICharacterState character)
        {
            if (!_data.CharactersPerformingTask.Remove(character))
            {
                DebugUtils.LogWarning("Trying to remove a character from a task he is not performing!");
            }

            if (_data.CharactersPerformingTask.Count == 0)
            {
                OnAllUnassigned();
            }
            OnCharactersAssignationChangeForTask();
        }

        #region device events
        public abstract UnityEngine.Sprite TaskSprite { get; }
        public virtual void OnStateChange(HotspotState oldState, HotspotState newState) { }

        public virtual void OnBeforeBattleGlobal() { } //before battle management

        public virtual void OnBattleOutcome(IBattleState battle)
        { }

        /// <summary>
        /// Upkeep work happens only while IsTaskEnabled reports true, which by default is the
        /// per-turn flag.
        /// </summary>
        public virtual void OnUpkeep()
        {
            if (IsTaskEnabled())
            {
                PerformTaskAtUpkeep();
            }
        }

        public virtual void PerformTaskAtUpkeep()
        {
        }

        public abstract int SortOrder { get; }

        /// <summary>
        /// Resets the flag directly rather than through DisableTask, so OnTaskDisabled does not run
        /// here; TryAutoEnable then re-enables only if CanEnableTask still passes for the current
        /// assignees.
        /// </summary>
        public virtual void OnNewTurnStart()
        {
            _data.ActivatedForTheTurn = false;
            TryAutoEnable();
        }

        public virtual void OnCharactersAssignationChangeInSector()
        {
        }

        public virtual void OnCharactersAssignationChangeForTask()
        {
        }

        public virtual void GatherEffectsOnStatThisTurn(List<IEffectOnStat> list)
        {

        }

        public virtual void OnFirstAssign()
        {
            TryAutoEnable();
        }

        public virtual void OnAssignPlaySound()
        {
        }

        protected virtual void OnAllUnassigned()
        {
            DisableTask();
        }

        /// <summary>
        /// Does nothing if already enabled. Otherwise CanEnableTask's verdict for the current
        /// assignees becomes the per-turn flag, and only on success are UI values invalidated and
        /// OnTaskEnabled called, once per enable transition.
        /// </summary>
        public virtual void TryAutoEnable()
        {
            if (IsTaskEnabled())
            {
                return;
            }

            DebugUtils.Assert(_data.CharactersPerformingTask.Count > 0, "Calling 'TryAutoEnable' when no one is performing task!");

            bool canBEnabled = CanEnableTask(GetInvolvedCharacters());
            _data.ActivatedForTheTurn = canBEnabled;

            if (canBEnabled)
            {
                GameManager.Instance.InvalidateUIValues();
                OnTaskEnabled();
            }
        }

        /// <summary>
        /// OnTaskDisabled runs only on an enabled-to-disabled transition, so repeated calls have no
        /// further effect.
        /// </summary>
        private void DisableTask()
        {
            if (_data.ActivatedForTheTurn)
            {
                _data.ActivatedForTheTurn = false;
                OnTaskDisabled();
            }
        }

        /// <summary>
        /// Disabling first lets OnTaskDisabled undo any applied effect before the enable attempt
        /// reapplies it for the current assignees.
        /// </summary>
        protected void ResetTaskActivation()
        {
            DisableTask(); 
            TryAutoEnable();
        }

        protected virtual void OnTaskEnabled()
        {
        }

        protected virtual void OnTaskDisabled()
        {
        }

        public abstract UntranslatedText Tooltip(List<ICharacterState> newAssignees);

        public abstract UntranslatedText GeneralTooltip { get; }
        #endregion

        public virtual void Update()
        {
        }

        public List<ICharacterState> GetInvolvedCharacters()
        {
            return _data.CharactersPerformingTask;
        }

        public virtual ResourcesBag GetNeededResourcesForUI(List<GameManager.ReservedResourceInfo> reasons)
        {
            return null; // To ovveride if a tasks needs extra resourcs
        }

        public virtual bool IsTaskEnabled()
        {
            return _data.ActivatedForTheTurn; // To ovveride if a some sub tasks need resources
        }

        public virtual bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            return true;
        }

        public abstract bool CanBeDisplayedInSector(HotspotInternal hotspot);

        #region Serialization
        [DoNotPersist]
        private static XmlSerializer _serializer = new XmlSerializer(typeof (BaseMapTaskData), string.Empty);

        /// <summary>
        /// Only save-game serialization is handled; any other type throws before anything is
        /// written.
        /// </summary>
        public override void Serialize(XmlWriter writer, SerializationType serializationType)
        {
            switch (serializationType)
            {
                case SerializationType.SaveGame:
                    break;
                default:
                    throw new Exception("Unhandled serialization type!");
            }
            Serializer.SerializeObject(_serializer, writer, _data);
        }

        /// <summary>
        /// UniqueId is assigned before the type check, so it is set even when an unsupported type
        /// throws.
        /// </summary>
        public override void Deserialize(StringReader sr, int id, SerializationType serializationType)
        {
            UniqueId = id;
            switch (serializationType)
            {
                case SerializationType.SaveGame:
                    break;
                default:
                    throw new Exception("Unhandled serialization type!");
            }
            _data = (BaseMapTaskData)Serializer.DeserializeObject(_serializer, sr);
        }

        /// <summary>
        /// Converts live references to ids: ExtraData comes from GetBagForSerialization, each
        /// assignee is cast to CharacterStateInternal, so assignees must be that type, and the
        /// hotspot's data state yields LinkedHotspotId.
        /// </summary>
        public override void VisitBeforeSerialization(GameObjectsGatherer gameObjects,
            SerializationType serializationType)
        {
            _data.ExtraData = GetBagForSerialization();
            _data.CharactersPerformingTaskIds =
                SerializableGameObjectBase.VisitObjectsAndGetIdList(gameObjects,
                                                                    _data.CharactersPerformingTask.ConvertAll(
                                                                        c => (CharacterStateInternal)c));
            _data.LinkedHotspotId = SerializableGameObjectBase.VisitObjectAndGetId(gameObjects, _data.LinkedHotspot.GetDataState());
        }

        /// <summary>
        /// Rebuilds the assignee list from the saved ids, exposed as ICharacterState, and hands
        /// ExtraData back to SetBagAfterSerialization.
        /// </summary>
        public override void VisitAfterDeserialization(GameObjectsGatherer gameObjects,
                                                       SerializationType serializationType)
        {
            _data.CharactersPerformingTask = new List<CharacterStateInternal>(gameObjects.GetObjectsById<CharacterStateInternal>(_data.CharactersPerformingTaskIds)).ConvertAll(c => (ICharacterState)c); 
            SetBagAfterSerialization(_data.ExtraData);
        }
        #endregion

        /// <summary>
        /// Returns a new list with all of l1, duplicates kept, followed by each l2 item not already
        /// present, in order; Contains makes it quadratic. Example: [1,2,2] and [2,3] give
        /// [1,2,2,3].
        /// </summary>
        public static List<T> UnionList<T>(IEnumerable<T> l1, IEnumerable<T> l2)
        {
            List<T> res = new List<T>();
            res.AddRange(l1);
            foreach (T elem in l2)
            {
                if (!res.Contains(elem))
                {
                    res.Add(elem);
                }
            }

            return res;
        }


    }
}
