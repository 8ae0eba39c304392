/*
 * Keeps a per-object bag of values keyed by string token. An attribute excludes the bag from
 * persistence; subclasses carry it through a save by turning it into a list of key-value tuplets
 * with GetBagForSerialization and rebuilding it with SetBagAfterSerialization.
 */
using System.Collections.Generic;
using System;
namespace IxveVel.InternalGameCode.Serialization
{
   public abstract class DataState:SerializableGameObjectBase,IDataState
   {
      [Public.DoNotPersist]
      private Dictionary<string, object> _bag = new Dictionary<string, object>();
    
      protected DataState(){}
        
      
      protected void ClearDataState()
      {
          _bag.Clear();
      }

      public bool HasData(string idToken)
      {
            return _bag.ContainsKey(idToken);
      }

      public void ClearDataToken(string idToken)
      {
         if (_bag.ContainsKey(idToken))
         {
            _bag.Remove(idToken);
         }
      }

      /// <summary>
      /// Clearing first makes StoreData overwrite an existing token instead of throwing on a
      /// duplicate key.
      /// </summary>
      public void StoreData(string idToken, object data)
      {
         ClearDataToken(idToken);
         _bag.Add(idToken, data);
      }

      /// <summary>
      /// A token stored with a null value returns null, not defaultValue.
      /// </summary>
      public object GetData(string idToken, object defaultValue)
      {
         if (_bag.ContainsKey(idToken))
            return _bag[idToken];
         return defaultValue;
      }
      
      protected List<Tuplet<string, object>> GetBagForSerialization()
      {
            List<Tuplet<string, object>> entries = new List<Tuplet<string, object>>();
            foreach (var entry in _bag)
            {
                entries.Add(new Tuplet<string, object>(entry.Key, entry.Value));
            }
            return entries;
      }

      /// <summary>
      /// The bag is emptied first; a list with a repeated key makes Dictionary.Add throw.
      /// </summary>
      protected void SetBagAfterSerialization(List<Tuplet<string, Object>> list)
      {
            _bag.Clear();
            foreach (var entry in list)
            {
                _bag.Add(entry.Key, entry.Value);
            }
      }
   }
}
