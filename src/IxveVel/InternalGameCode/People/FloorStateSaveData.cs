/*
 * Save data for one floor. The map name and extra data are written directly, and each XmlIgnore
 * list is paired with a string array or id list that FloorManager fills before saving and reads
 * back after loading.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;

namespace IxveVel.InternalGameCode.People
{
    [XmlRoot("SaveData")]
    public class FloorStateSaveData : ISavedGameData
    {
        public string MapName;

        [XmlIgnore]
        public List<ISpawner> DefaultSpawners = new List<ISpawner>();
        public string[] SerializedSpawnerTypes;

        [XmlIgnore]
        public List<ITrigger> GlobalTriggers = new List<ITrigger>();
        public string[] SerializedTriggerTypes;

        [XmlIgnore]
        public List<HotspotDataState> HotspotsData = new List<HotspotDataState>();
        public List<int> HotspotsIds;

        [XmlArrayItem("Entry")]
        public List<Tuplet<string, object>> ExtraData;
    }
}
