/*
 * Appends one CSV row of game statistics per call to a per-session file in a DebugStats folder
 * under the persistent data path. The session number is found once by scanning for the first
 * unused file name. It is then kept in GameManager's stored data, so later turns write to the same
 * file. StoreTurnData writes the header row first when that file does not exist yet, then the data
 * row. Both go through AppendToFile, which opens the file in append mode and logs a warning
 * instead of throwing when writing fails.
 */
using UnityEngine;
using IxveVel.InternalGameCode.Utils;
using System.IO;
using IxveVel.Public;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace IxveVel.InternalGameCode.Utils
{
    public class DebugStatistics
    {
        /// <summary>
        /// The key under which the session number is kept in GameManager's stored data.
        /// </summary>
        private const string GAME_SESSION_TOKEN = "DebugGameSessionId";
        private const string DebugPathSuffix = "DebugStats";

        /// <summary>
        /// A writer callback; AppendToFile opens and disposes the stream around each call.
        /// </summary>
        private delegate void AppendToFileDelegate(StreamWriter sw);

        public DebugStatistics() {}

        public void StoreTurnData()
        {
            // On first use the path call also picks and stores the session number and creates the
            // folder, so the existence check runs against the right file.
            if (!File.Exists(GetCurrentSessionFileFullPath()))
                AppendToFile(AppendHeader);
            AppendToFile(AppendRow);
        }

        #region IO
        private void AppendToFile(AppendToFileDelegate d)
        {
            var fullPath = GetCurrentSessionFileFullPath();

            // Any exception while opening or writing becomes a warning naming the current turn, so
            // a failed write loses that row without stopping the game.
            try
            {
                using (var file = new FileStream(fullPath, FileMode.Append))
                {
                    using (var sw = new StreamWriter(file))
                    {
                        d(sw);
                    }
                    file.Close();
                }
            } catch(Exception e) {
                DebugUtils.LogWarning("Could not save debug statistics for turn {0}: {1}",
                    GameManager.Instance.CurrentTurn, e.Message);
            }
        }

        /// <summary>
        /// Writes three columns, or four with includesTotal, with no trailing comma; callers add
        /// the separator between groups. Example: prefix "MechPoints" with a total gives
        /// MechPointsMin,MechPointsMax,MechPointsAverage,MechPointsTotal.
        /// </summary>
        private void AppendHeaderForList(StreamWriter sw, string prefix, bool includesTotal)
        {
            sw.Write(prefix + "Min");
            sw.Write(",");

            sw.Write(prefix + "Max");
            sw.Write(",");

            sw.Write(prefix + "Average");

            if (includesTotal)
            {
                sw.Write(",");
                sw.Write(prefix + "Total");
            }
        }

        private void AppendRowForList(StreamWriter sw, List<float> list, bool includesTotal)
        {
            // An empty list still fills the same columns so the row stays aligned with the header:
            // two commas make three empty fields, and one more comma adds the total field.
            if (list.Count == 0)
            {
                sw.Write(",,");
                if (includesTotal)
                    sw.Write(",");

                return;
            }

            // Starting at the extremes lets the first value replace both; the average cannot
            // divide by zero because empty lists returned above.
            float min = float.MaxValue;
            float max = float.MinValue;
            float total = 0;
            foreach(var f in list)
            {
                min = Mathf.Min(min, f);
                max = Mathf.Max(max, f);
                total += f;
            }

            float avg = total / list.Count;

            // Invariant culture keeps the decimal separator a dot, so commas in the output only
            // ever separate fields; 12.04 is written as 12.0.
            sw.Write(min.ToString("0.0", CultureInfo.InvariantCulture));
            sw.Write(",");

            sw.Write(max.ToString("0.0", CultureInfo.InvariantCulture));
            sw.Write(",");

            sw.Write(avg.ToString("0.0", CultureInfo.InvariantCulture));

            if (includesTotal)
            {
                sw.Write(",");

                sw.Write(total.ToString("0.0", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The column order here has to match AppendRow field for field, since each row is read
        /// against this header.
        /// </summary>
        private void AppendHeader(StreamWriter sw)
        {
            sw.Write("TurnNumber");
            sw.Write(",");

            sw.Write("OwnedCorridors");
            sw.Write(",");

            sw.Write("ContestedCorridors");
            sw.Write(",");

            sw.Write("CorridorsWithEnemies");
            sw.Write(",");

            sw.Write("NumberOfFrontlines");
            sw.Write(",");

            AppendHeaderForList(sw, "NumberOfEnemies", true);
            sw.Write(",");

            AppendHeaderForList(sw, "CorridorLevel", false);
            sw.Write(",");

            sw.Write("Characters");
            sw.Write(",");
            sw.Write("InjuredCharacters");
            sw.Write(",");

            AppendHeaderForList(sw, "CombatPoints", true);
            sw.Write(",");
            AppendHeaderForList(sw, "MechPoints", true);

            sw.Write("\n");
        }

        private void AppendRow(StreamWriter sw)
        {
            sw.Write(GameManager.Instance.CurrentTurn);
            sw.Write(",");

            int totalOwnedCorridors = 0;
            int totalContestedCorridors = 0;
            int totalCorridorsWithEnemies = 0;

            List<float> totalNumberOfEnemiesPerCorridor = new List<float>();
            List<float> totalCorridorLevel = new List<float>();

            int totalFrontlines = 0;
            
            sw.Write(totalOwnedCorridors);
            sw.Write(",");

            sw.Write(totalContestedCorridors);
            sw.Write(",");

            sw.Write(totalCorridorsWithEnemies);
            sw.Write(",");

            sw.Write(totalFrontlines);
            sw.Write(",");
            

            AppendRowForList(sw, totalNumberOfEnemiesPerCorridor, true);
            sw.Write(",");

            AppendRowForList(sw, totalCorridorLevel, false);
            sw.Write(",");

            List<float> totalCombat = new List<float>();
            List<float> totalMech = new List<float>();

            var totalCharacters = 0;
            var totalInjuredCharacters = 0;

            foreach(var ch in GameManager.Instance.GetPeopleList())
            {
                totalCharacters++;
                totalCombat.Add(ch.Stats.Combat);    
                totalMech.Add(ch.Stats.Mechanics);          
                // A character counts as injured when its current HP is below its Combat stat.
                if (ch.CurrentHP < ch.Stats.Combat)
                    totalInjuredCharacters++;
            }    

            sw.Write(totalCharacters);
            sw.Write(",");
            sw.Write(totalInjuredCharacters);
            sw.Write(",");

            AppendRowForList(sw, totalCombat, true);
            sw.Write(",");
            AppendRowForList(sw, totalMech, true);

            sw.Write("\n");
        }
        #endregion

        #region Session file
        public string GetCurrentSessionFileFullPath()
        {
            var sessionId = GetGameSessionId();
            return GetFileFullPath(sessionId);
        }

        /// <summary>
        /// Example: session 3 maps to DebugStatistics_Session3.csv.
        /// </summary>
        private string GetFileName(int id)
        {
            return string.Format("DebugStatistics_Session{0}.csv", id);
        }

        private string GetFileFullPath(int id)
        {
            var directory = Path.Combine(UnityEngine.Application.persistentDataPath, DebugPathSuffix);
            return Path.Combine(directory, GetFileName(id));
        }

        public int GetGameSessionId()
        {
            if (GameManager.Instance.HasData(GAME_SESSION_TOKEN))
            {
                // -1 is the default handed to GetData; the cast expects an int stored under the
                // key.
                return (int)GameManager.Instance.GetData(GAME_SESSION_TOKEN, -1);
            }

            var id = GetNewGameSessionId();
            GameManager.Instance.StoreData(GAME_SESSION_TOKEN, id);

            return id;
        }
        #endregion

        private void TestForDirectoryAndCreate()
        {
            var directory = Path.Combine(UnityEngine.Application.persistentDataPath, DebugPathSuffix);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        private int GetNewGameSessionId()
        {
            TestForDirectoryAndCreate();

            int upperLimit = 10000;
            // Takes the lowest unused number from 1 upward, so a number whose file was deleted is
            // reused by the next new session.
            for(int i = 1; i <= upperLimit; ++i)
            {
                var fullPath = GetFileFullPath(i);
                if (!File.Exists(fullPath))
                {
                    return i;
                }
            }
            // Thrown only once numbers 1 through 10000 all have files.
            throw new System.Exception(string.Format("You have more than {0} sessions saved, please perform some cleanup!", upperLimit));
        }

    }
}
