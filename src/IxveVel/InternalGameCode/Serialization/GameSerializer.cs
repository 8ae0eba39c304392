/*
 * Saves and loads the whole game, rooted at GameManager.Instance, as XML with the SaveGame
 * serialization type. Saves go to files under Application.persistentDataPath, to PlayerPrefs or to
 * a string; loads come from a file or from a checkpoint string. Both load paths stop the game
 * before restoring data and call PreStartGame afterwards; only the file path also sets IsLoading
 * and starts the game. The remaining methods list, test and date save files by name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode.Serialization
{
   public class GameSerializer : Serializer
   {
      private const string PLAYER_PREFS_USER_SAVE = "USER_SAVE_DATA";
      private const string PLAYER_PREFS_AUTO_SAVE = "AUTO_SAVE_DATA";
   	
      /// <summary>
      /// Every save name is resolved under Unity's per-user persistent data folder.
      /// </summary>
      private static string GetSaveFilePath(string saveFileName)
      {
         return Path.Combine(Application.persistentDataPath, saveFileName);
      }

      public static void DeleteGame(string fileName)
      {
         string filepath = GetSaveFilePath(fileName);
         Debug.Log("deleting game at " + filepath);
         File.Delete(GetSaveFilePath(filepath));
      }

      public void AutoSaveGame()
      {
         SaveGameToDisk("SC.save.AutoSave.xml");
      }

      public void QuickSaveGame()
      {
         SaveGameToDisk("SC.save.QuickSave.xml");
      }

      public void SaveGame(string fileName)
      {
         // The user-given name is mapped by GeneralConfig.GenerateSaveFileName; CanLoadGame uses
         // the same mapping.
         SaveGameToDisk(GeneralConfig.GenerateSaveFileName(fileName));
      }

      public void SaveGameToPlayerPrefs(string saveName)
      {
         Debug.Log(string.Format("Saving game at in PlayerPrefs '{0}' ...", saveName));
         StringWriter sw = new StringWriter();
         // The StringWriter is closed after writing, but its text stays readable, so ToString
         // still returns the whole document.
         SaveGameToTextWriter(sw, true);
         PlayerPrefs.SetString(saveName, sw.ToString());
      }

      public void SaveGameToDisk(string saveFileName)
      {
         string path = GetSaveFilePath(saveFileName);
         
         Debug.Log(string.Format("Saving game at: {0} ...", path));
         using (FileStream fs = new FileStream(path, FileMode.Create))
         {
            StreamWriter sw = new StreamWriter(fs);
            SaveGameToTextWriter(sw, true);
         }
      }

      /// <summary>
      /// The writer is not closed, because that would close the MemoryStream; instead it is
      /// flushed, the stream is rewound to 0 and the text is read back.
      /// </summary>
      public string SaveGameToString()
      {
         string gameData = null;
         
         using (MemoryStream ms = new MemoryStream())
         {
            StreamWriter sw = new StreamWriter(ms, Encoding.UTF8);
            SaveGameToTextWriter(sw, false);
            sw.Flush();
            ms.Flush();
            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            gameData = sr.ReadToEnd();
            ms.Close();
         }
         
         return gameData;
      }
      
      private void SaveGameToTextWriter(TextWriter tw, bool closeStream)
      {
         using (new ProfileTimer("Game saved!"))
         {
            SaveDataToTextWriter(tw, GameManager.Instance, SerializationType.SaveGame);
            if (closeStream)
            {
               tw.Close();
            }
         }
      }

      public void LoadGameFromDisk(string saveFileName)
      {
         string path = GetSaveFilePath(saveFileName);
         
         Debug.Log(String.Format("Loading game at {0} ...", path));
         XmlDocument doc = new XmlDocument();
         // A null resolver keeps the parser from fetching external resources such as DTDs.
         doc.XmlResolver = null;
         using (FileStream fs = new FileStream(path, FileMode.Open))
         {
            using (new ProfileTimer("Loading XmlDocument"))
            {
               doc.Load(fs);
            }
            LoadGameFromXml(doc);
         }
      }

      public void LoadCheckpointFromString(string data)
      {
         // Parse data to a document
         XmlDocument doc = new XmlDocument();
         doc.XmlResolver = null;
         doc.LoadXml(data);

         // Mute sounds
         GameManager.Instance.StopGame(true, false);
         
         using (new ProfileTimer("Game loaded!"))
         {
            LoadDataFromXml(doc, GameManager.Instance, SerializationType.SaveGame);
         }
         // Unlike LoadGameFromXml, the checkpoint path neither sets IsLoading nor calls StartGame.
         GameManager.Instance.PreStartGame();
      }
      
      private void LoadGameFromXml(XmlDocument doc)
      {
         // Mute sounds
         GameManager.Instance.StopGame( /*clearDisplay:*/true, /*muteSoundsOnly:*/false);
      
         using (new ProfileTimer("Game loaded!"))
         {
            LoadDataFromXml(doc, GameManager.Instance, SerializationType.SaveGame);
         }
         GameManager.Instance.IsLoading = true;
         GameManager.Instance.PreStartGame();
         GameManager.Instance.StartGame(false);
      }
      
      public bool CanLoadAutoSaveGame()
      {
         return File.Exists(GetSaveFilePath("SC.save.AutoSave.xml"));
      }

      public List<string> GetAvailableSaveGames()
      {
         
         List<string> gameSaves = new List<string>();
         string[] files = Directory.GetFiles(Application.persistentDataPath);
         foreach (var filePath in files)
         {
            string fileName = Path.GetFileName(filePath);
            // The prefix and suffix test matches the auto and quick saves as well as named ones;
            // names are returned without their folder.
            if (fileName.StartsWith("SC.save") && fileName.EndsWith(".xml"))
            {
               gameSaves.Add(fileName);
            }
         }
         return gameSaves;
      }

      public string GetGameLastWriteTime(string fileName)
      {
         // The time is formatted with the current culture's date format.
         return File.GetLastWriteTime(GetSaveFilePath(fileName)).ToString();
      }
      
      public bool CanLoadGame(string name)
      {
         return File.Exists(GetSaveFilePath(GeneralConfig.GenerateSaveFileName(name)));
      }
   }
}
