/*
 * Top-level saved game. Turn, phase, resources, camera, difficulty and extra data go straight to
 * XML, while the people, inventory and floor manager objects are excluded and kept through their
 * id fields instead.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;

namespace IxveVel.InternalGameCode
{
    [XmlRoot("SaveData")]
    public class GameStateSaveData : ISavedGameData
    {
        public GameStateSaveData()
        { }

        [XmlIgnore]
        public List<CharacterStateInternal> People = new List<CharacterStateInternal>();

        [XmlIgnore]
        public List<ItemStateInternal> InventoryItems = new List<ItemStateInternal>();

        public string ConfigurationType;

        public string RestartLevelSave;
        public int CurrentTurn;
        public TurnPhase CurrentTurnPhase;
        public ResourcesBag CurrentResources;

        [XmlIgnore]
        public FloorManager FloorManager;
        public int FloorManagerId;

        public List<int> PeopleIds;
        public List<int> InventoryItemsIds;

        public UnityEngine.Vector2 CameraPosition;
        public float CameraOrthoSize;

        public DifficultyLevels DifficultyLevel;

        [XmlArrayItem("Entry")]
        public List<Tuplet<string, object>> ExtraData;

        /// <summary>
        /// Resets only the turn counter, phase, resources and floor link; people, inventory,
        /// camera, difficulty and configuration stay as they are.
        /// </summary>
        public void ResetAtNewLevel()
        {
            CurrentTurn = 0;
            CurrentTurnPhase = TurnPhase.Init;
            CurrentResources = new ResourcesBag();
            FloorManager = null;
            FloorManagerId = -1;
        }
    }
}
