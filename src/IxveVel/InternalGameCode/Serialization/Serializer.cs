/*
 * Writes and reads the object graph as XML. Saving gathers every object reachable from a root into
 * a GameObjectsGatherer, then writes one GameObject element per object, holding its id, type name
 * and own content, inside a GameObjects root that carries the format version. Loading checks that
 * version, creates or reuses an instance per element, relinks references by id in a second pass
 * and calls PostInit in a third, so references are restored only after every object exists. Static
 * helpers wrap XmlSerializer and store stateless objects as bare type names.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode.Serialization
{

   public class Serializer
   {
      public const int SERIALIZATION_VERSION = 8;
      private static XmlSerializerNamespaces _serializerNamespace;

      static Serializer()
      {
         _serializerNamespace = new XmlSerializerNamespaces();
         // An empty prefix mapped to an empty namespace stops XmlSerializer from adding xsi and
         // xsd namespace declarations.
         _serializerNamespace.Add(string.Empty, string.Empty);
      }
      
      protected void SaveDataToTextWriter(TextWriter tw, ISerializableGameObject rootObject, SerializationType serializationType)
      {
         // The declaration and root tags are written by hand; the XmlWriter writes only a fragment
         // and leaves the TextWriter open, so the closing tag can follow it.
         tw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
         tw.WriteLine(string.Format("<GameObjects serializationVersion=\"{0}\">", SERIALIZATION_VERSION));
         
         XmlWriterSettings settings = new XmlWriterSettings();
         settings.Indent = true;
         settings.OmitXmlDeclaration = true;
         settings.CloseOutput = false;
         settings.ConformanceLevel = ConformanceLevel.Fragment;
         using (XmlWriter writer = XmlWriter.Create(tw, settings))
         {
            GameObjectsGatherer gameObjects;
            
            using(new ProfileTimer("Gathering game objects"))
            {
               gameObjects = new GameObjectsGatherer(serializationType);
               // Gathering finishes before any writing, so ObjectsCount in the next timer label is
               // the full count.
               rootObject.VisitBeforeSerialization(gameObjects, serializationType);
            }
            
            using (new ProfileTimer("Serializing {0} game objects", gameObjects.ObjectsCount))
            {
               foreach (ISerializableGameObject gameObject in gameObjects.Objects)
               {
                  writer.WriteStartElement("GameObject");
                  writer.WriteAttributeString("Id", gameObject.UniqueId.ToString());
                  writer.WriteAttributeString("Type", gameObject.GetType().FullName);
                  gameObject.Serialize(writer, serializationType);
                  writer.WriteEndElement();
               }
            }
         }
         tw.WriteLine(string.Format("</{0}>", "GameObjects"));
      }

      protected void LoadDataFromXml(XmlDocument doc, ISerializableGameObject rootObject, SerializationType serializationType)
      {
         // Disable external resolution of DTD's.
         doc.XmlResolver = null;

         GameObjectsGatherer gameObjects = new GameObjectsGatherer(serializationType);

         // A missing or non-numeric attribute makes int.Parse throw; a different version is only
         // logged, and nothing is loaded.
         int docSerializationVersion = int.Parse(doc.DocumentElement.GetAttribute("serializationVersion"));
         if (docSerializationVersion != SERIALIZATION_VERSION)
         {
            Debug.LogError(string.Format("Invalid serialization version!  Found {0}, expected {1}", docSerializationVersion, SERIALIZATION_VERSION));
            return;
         }

         // First pass: deserialize all game gameObjects from XML
         XmlNodeList nodeList;
         using (new ProfileTimer("Getting 'GameObject' elements"))
         {
            nodeList = doc.GetElementsByTagName("GameObject");
         }
         // Because maxId starts at 1, the next id is at least 2; for ids 3, 7 and 5 it ends at 7,
         // and the counter is set to 8.
         int maxId = 1;
         using (new ProfileTimer("Deserializing {0} game objects data", nodeList.Count))
         {
            foreach (XmlNode node in nodeList)
            {
               string typeName = node.Attributes[ "Type" ].InnerText;
               // Elements whose type name contains any of these substrings are skipped and are
               // never created or added.
               if(typeName.Contains("RoomSection") || typeName.Contains("RoomStateInternal") || typeName.Contains("CorridorStateInternal") )
               {
                  continue;
               }
                
               System.Type type = System.Type.GetType(typeName);
               int id = int.Parse(node.Attributes[ "Id" ].InnerText);
               maxId = Mathf.Max(maxId, id);
               
               ISerializableGameObject gameObject;
               // An element of the root's type fills the passed root object instead of a new one,
               // so the caller's instance receives the data.
               if (type == rootObject.GetType())
               {
                  gameObject = rootObject;
               }
               else
               {
                  // Other types need a public parameterless constructor for Activator.
                  gameObject = System.Activator.CreateInstance(type) as ISerializableGameObject;
               }
               using (StringReader sr = new StringReader(node.InnerXml))
               {
                  gameObject.Deserialize(sr, id, serializationType);
               }
               gameObjects.AddObject(gameObject, false);
            }
         }
         // This is set after all instances have been created, replacing the counter value their
         // constructors advanced.
         SerializableGameObjectBase.SetNextUniqueId(maxId + 1);
         
         // Second pass: Rebuild the gameObjects hierarchy
         using (new ProfileTimer("Rebuilding hierarchy"))
         {
            foreach (ISerializableGameObject gameObject in gameObjects.Objects)
            {
               gameObject.VisitAfterDeserialization(gameObjects, serializationType);
            }
         }
         
         // Third pass, Calling Postinit methods post-deserialization:
         using (new ProfileTimer("Performing post-load operations"))
         {
            foreach (ISerializableGameObject gameObject in gameObjects.Objects)
            {
               gameObject.PostInit();
            }
         }
      }
      
      public static void SerializeObject (XmlSerializer serializer, XmlWriter writer, ISavedGameData obj)
      {
         serializer.Serialize(writer, obj, _serializerNamespace);
      }
      
      public static ISavedGameData DeserializeObject(XmlSerializer serializer, StringReader sr)
      {
         return (ISavedGameData)serializer.Deserialize(sr);
      }

      /// <summary>
      /// Only the type's full name is kept; DeserializeStatelessObject builds a fresh instance from
      /// it with the parameterless constructor.
      /// </summary>
      public static string SerializeStatelessObject(object o)
      {
         return o.GetType().FullName;
      }

      public static object DeserializeStatelessObject(string type)
      {
         return System.Activator.CreateInstance(System.Type.GetType(type));
      }

      public static string[] SerializeStatelessObjectList<T>(IEnumerable<T> list)
      {
         var types = new List<string>();
         foreach (var o in list)
         {
            types.Add(SerializeStatelessObject(o));
         }
         return types.ToArray();
      }

      /// <summary>
      /// The result is lazy: new instances are created on each enumeration.
      /// </summary>
      public static IEnumerable<T> DeserializeStatelessObjectList<T>(string[] list)
      {
         foreach (var type in list)
         {
            yield return (T)DeserializeStatelessObject(type);
         }
      }
   }
}
