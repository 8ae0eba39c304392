/*
 * Base for objects in the save graph. Each new instance gets a unique id from a shared static
 * counter, and helpers register referenced objects with a gatherer and return their ids, so
 * subclasses store references as ids.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using IxveVel.Public;

namespace IxveVel.InternalGameCode.Serialization
{
   public abstract class SerializableGameObjectBase:ISerializableGameObject
   {
      /// <summary>
      /// This id is written in place of a null reference; GameObjectsGatherer.GetObjectById returns
      /// default for it without logging.
      /// </summary>
      public const int NullObjectId = 0;
      
      [Public.DoNotPersist]
      private int _uniqueId = 0;
      
      protected static int _nextUniqueId = 1;
      /// <summary>
      /// Called after a load with the highest loaded id plus one, so objects created later do not
      /// reuse loaded ids.
      /// </summary>
      public static void SetNextUniqueId(int id)
      {
         _nextUniqueId = id;
         Debug.Log(string.Format("New NextUniqueId={0}", id));
      }

      public int UniqueId
      {
         get { return _uniqueId; }
         set { _uniqueId = value; }
      }

      public SerializableGameObjectBase()
      {
         // Ids start at 1 and rise by one per construction, including instances the loader creates
         // before Deserialize receives the saved id.
         UniqueId = _nextUniqueId++;
      }

      public virtual void PostInit()
      {}

      /// <summary>
      /// Every id is added in order, repeats included, while the gatherer keeps only the first
      /// instance of each object.
      /// </summary>
      protected static List<int> VisitObjectsAndGetIdList<T>(GameObjectsGatherer gatherer, IEnumerable<T> gameObjects) where T:ISerializableGameObject
      {
         List<int> list = new List<int>();

         foreach (ISerializableGameObject gameObject in gameObjects)
         {
            list.Add(gameObject.UniqueId);
            gatherer.AddObject(gameObject, true);
         }

         return list;
      }

      protected static int VisitObjectAndGetId(GameObjectsGatherer gatherer, ISerializableGameObject gameObject)
      {
         if (gameObject == null)
         {
            return NullObjectId;
         }
         else
         {
            gatherer.AddObject(gameObject, true);
            return gameObject.UniqueId;
         }
      }

      public abstract void VisitBeforeSerialization(GameObjectsGatherer gameObjects, SerializationType serializationType);

      public abstract void VisitAfterDeserialization(GameObjectsGatherer gameObjects, SerializationType serializationType);

      public abstract void Serialize(XmlWriter writer, SerializationType serializationType);

      public abstract void Deserialize(System.IO.StringReader sr, int id, SerializationType serializationType);
   }
}
