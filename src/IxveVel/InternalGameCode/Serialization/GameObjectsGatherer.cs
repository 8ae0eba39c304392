/*
 * Collects serializable objects keyed by UniqueId. While saving, AddObject with visit set calls
 * the object's VisitBeforeSerialization, which adds the objects it references, so gathering from a
 * root walks the whole graph. An id already present is skipped, which stops repeated or circular
 * references. While loading, objects are added without visiting and are then looked up by id to
 * restore references.
 */
using System.Collections.Generic;
using System.Collections;
using IxveVel.Public;

namespace IxveVel.InternalGameCode.Serialization
{
   public class GameObjectsGatherer
   {
      private readonly SerializationType _serializationType;
      private Dictionary<int, ISerializableGameObject> _objectsPerId = new Dictionary<int, ISerializableGameObject>();

      public IEnumerable<ISerializableGameObject> Objects
      {
         get
         {
            foreach (ISerializableGameObject gameObject in _objectsPerId.Values)
            {
               yield return gameObject;
            }
         }
      }

      public int ObjectsCount
      {
         get
         {
            return _objectsPerId.Count;
         }
      }

      public GameObjectsGatherer(SerializationType serializationType)
      {
         _serializationType = serializationType;
      }


      /// <summary>
      /// Id 0 (SerializableGameObjectBase.NullObjectId) or a negative id returns default without
      /// logging. A present id of the wrong type logs the cast error and then the not-found error;
      /// a missing id logs only the not-found error; both cases return default.
      /// </summary>
      public T GetObjectById<T>(int id) where T : ISerializableGameObject
      {
         if (id > 0)
         {
            if (_objectsPerId.ContainsKey(id))
            {
               try
               {
                  return (T)_objectsPerId[id];
               }
               catch (System.InvalidCastException)
               {
                  UnityEngine.Debug.LogError(string.Format(
                     "Cannot cast object ID={0} from '{1}' to '{2}'!", 
                     id, _objectsPerId[id].GetType().FullName,  typeof(T).FullName));
               }
            }
            UnityEngine.Debug.LogError(string.Format(
               "Could not find object of type {0} with ID={1}!", typeof(T).FullName, id));
         }
         return default(T);
      }

      /// <summary>
      /// The result is lazy: ids are resolved during enumeration, and ids that resolve to null are
      /// dropped, so the result can be shorter than ids.
      /// </summary>
      public IEnumerable<T> GetObjectsById<T>(IEnumerable<int> ids) where T : ISerializableGameObject
      {
         foreach (int id in ids)
         {
            T gameObject = GetObjectById<T>(id);
            if (gameObject != null)
            {
               yield return gameObject;
            }
         }
      }
      
      public void AddObject(ISerializableGameObject gameObject, bool visit = false)
      {
         if (!_objectsPerId.ContainsKey(gameObject.UniqueId))
         {
            _objectsPerId.Add(gameObject.UniqueId, gameObject);
            if (visit)
            {
               gameObject.VisitBeforeSerialization(this, _serializationType);   
            }
         }
      }

      public void AddObjects(IEnumerable gameObjects, bool visit)
      {
         foreach (object o in gameObjects)
         {
            ISerializableGameObject gameObject = o as ISerializableGameObject;
            if (gameObject == null)
            {
               // Adding stops at the first item that is not serializable; the items before it stay
               // added.
               throw new System.Exception("Enumeration should contain only ISerializableGameObjects!");
            }
            AddObject(gameObject, visit);
         }
      }
   }
}
