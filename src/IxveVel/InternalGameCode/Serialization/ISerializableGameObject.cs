/*
 * The contract for game objects written as XML and read back from a StringReader under a unique
 * id. The visit hooks take a GameObjectsGatherer, and SerializationType separates editor data from
 * save games. PostInit takes no arguments.
 */
using System.IO;
using System.Xml;

namespace IxveVel.InternalGameCode.Serialization
{
    public interface ISerializableGameObject
    {
        int UniqueId { get; }
        void VisitBeforeSerialization(GameObjectsGatherer gameObjects, SerializationType serializationType);
        void VisitAfterDeserialization(GameObjectsGatherer gameObjects, SerializationType serializationType);
        void Serialize(XmlWriter writer, SerializationType serializationType);
        void Deserialize(StringReader sr, int id, SerializationType serializationType);
        void PostInit();
    }

    public enum SerializationType
    {
        Editor,
        SaveGame,
    }
}
