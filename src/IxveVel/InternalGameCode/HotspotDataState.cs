/*
 * Persists one hotspot's state through the game's save system. HotspotStateSaveData is the XML
 * shape that gets written; HotspotDataState holds it together with live object references that are
 * not persisted. Before saving, the live characters, enemies and tasks are registered with the
 * gatherer and turned into id lists in the save data. After loading, those ids are resolved back
 * into objects. Serialize and Deserialize move only the save data, through one shared
 * XmlSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using IxveVel.Public;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.InternalGameCode
{
    [XmlRoot("SaveData")]
    public class HotspotStateSaveData : ISavedGameData
    {
        public string HotspotName;
        public HotspotState State;
        public int CurrentSectorHP;
        public int ResourcesGenerationCurrentValue;
        public bool IsFogRemoved;
        public bool IsStationary;
        /// <summary>
        /// Ids of objects saved on their own; the gatherer resolves them back to instances on load.
        /// </summary>
        public List<int> EnemiesIds = new List<int>();
        public List<int> TasksIds = new List<int>();
        public List<int> CharactersIds = new List<int>();
        /// <summary>
        /// Key/value bag from DataState, filled just before saving; each pair is written as an
        /// Entry element.
        /// </summary>
        [XmlArrayItem("Entry")]
        public List<Tuplet<string, object>> ExtraData = new List<Tuplet<string, object>>();
    }

    // What a HotspotInternal keeps between saves and map loads
    public class HotspotDataState : DataState
    {
        [DoNotPersist]
        private static XmlSerializer _serializer = new XmlSerializer(typeof(HotspotStateSaveData), string.Empty);

        public HotspotStateSaveData _savedData;

        [DoNotPersist]
        public HotspotInternal LinkedHotspot;

        [DoNotPersist]
        public MonstersBag Enemies = new MonstersBag();

        [DoNotPersist]
        public List<BaseMapTask> Tasks = new List<BaseMapTask>();

        // characters found in the hotspot when the game was saved, placed back by SetupCharactersLocation
        [DoNotPersist]
        public List<CharacterStateInternal> Characters = new List<CharacterStateInternal>();

        /// <summary>
        /// Leaves _savedData null until Deserialize assigns it.
        /// </summary>
        public HotspotDataState()
        {
        }

        public HotspotDataState(string hotspotName)
        {
            _savedData = new HotspotStateSaveData();
            _savedData.HotspotName = hotspotName;
        }

        public override void VisitBeforeSerialization(GameObjectsGatherer gatherer, SerializationType serializationType)
        {
            _savedData.ExtraData = GetBagForSerialization();
            gatherer.AddObject(this, false);

            // Refreshes Characters from the linked hotspot so the save lists who is there now.
            // Without a linked hotspot, the list loaded earlier is saved again.
            if (LinkedHotspot != null)
            {
                Characters = LinkedHotspot.GetAllCharacters().ConvertAll(c => (CharacterStateInternal)c);
            }
            _savedData.CharactersIds = VisitObjectsAndGetIdList(gatherer, Characters);
            _savedData.EnemiesIds = VisitObjectsAndGetIdList(gatherer, Enemies.GetAllMonsters().Cast<MonsterStateInternal>());
            _savedData.TasksIds = VisitObjectsAndGetIdList(gatherer, Tasks);
        }

        public override void VisitAfterDeserialization(GameObjectsGatherer gameObjects, SerializationType serializationType)
        {
            // Replaces all three collections with objects looked up by the saved ids, then
            // restores the extra-data bag.
            Characters = new List<CharacterStateInternal>(gameObjects.GetObjectsById<CharacterStateInternal>(_savedData.CharactersIds));
            Enemies = new MonstersBag(gameObjects.GetObjectsById<MonsterStateInternal>(_savedData.EnemiesIds));
            Tasks = new List<BaseMapTask>(gameObjects.GetObjectsById<BaseMapTask>(_savedData.TasksIds));
            SetBagAfterSerialization(_savedData.ExtraData);
        }

        public override void Serialize(XmlWriter writer, SerializationType serializationType)
        {
            Serializer.SerializeObject(_serializer, writer, _savedData);
        }

        public override void Deserialize(StringReader sr, int id, SerializationType serializationType)
        {
            // The id comes from the caller, not from the XML.
            UniqueId = id;
            _savedData = (HotspotStateSaveData)Serializer.DeserializeObject(_serializer, sr);
        }
    }
}
