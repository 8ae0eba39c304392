/*
 * Writes and reads a FloorManager object graph as XML with the Editor serialization type, through
 * the shared Serializer routines, and times each step with a ProfileTimer.
 */
using System.Xml;
using System.IO;
using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode.Serialization
{
   public class FloorSerializer : Serializer
   {
      public void SaveFloorData(string path, FloorManager rootObject)
      {
         Debug.Log(string.Format("Saving floor at: {0} ...", path));
         // FileMode.Create replaces any existing file; SaveFloorToTextWriter closes the writer,
         // and that also closes this stream.
         using (FileStream fs = new FileStream(path, FileMode.Create))
         {
            StreamWriter sw = new StreamWriter(fs);
            SaveFloorToTextWriter(sw, rootObject);
         }
      }

      private void SaveFloorToTextWriter(TextWriter tw, FloorManager rootObject)
      {
         using (new Public.ProfileTimer("Floor saved!"))
         {
            SaveDataToTextWriter(tw, rootObject, SerializationType.Editor);
            tw.Close();
         }
      }
      
      public void LoadFloorData(XmlDocument doc, FloorManager rootObject) 
      {
         using (new ProfileTimer("Floor loaded!"))
         {
            LoadDataFromXml(doc, rootObject, SerializationType.Editor);
         }
      }
   }
}
