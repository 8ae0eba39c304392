/*
 * Holds the text for one language in a dictionary keyed by ID and returns it by ID. LoadLanguage
 * clears the dictionary, then loads every TextAsset under the Resources folder Texts/<language>
 * and parses each file into it. CreateInstance must therefore run before Instance is used, and
 * LoadLanguage before Translate finds anything. Translate returns the stored text, a copy with its
 * characters masked, or the ID itself, depending on the current mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxveVel.Public;
using System.IO;

namespace IxveVel.InternalGameCode
{
    // Required components: None

    // I'm a singleton. :D
    public class TextManager
    {
        /// <summary>
        /// Null until CreateInstance runs and again after DestroyInstance; Instance returns it
        /// without checking.
        /// </summary>
        private static TextManager _instance = null;

        private Dictionary<string, string> _translations = new Dictionary<string, string>();

        private TextManagerMode _mode;

        private string _currentLanguage;

        public enum TextManagerMode
        {
            Normal,
            Asterix,
            DisplayIds,
        }

        private TextManager()
        {
        }

        /// <summary>
        /// Throws on a second call without DestroyInstance in between, so at most one instance
        /// exists at a time.
        /// </summary>
        public static void CreateInstance()
        {
            if (_instance != null)
            {
                throw new System.Exception("TextManager instance already created!");
            }
          
            _instance = new TextManager();
        }

        public static void DestroyInstance()
        {
            if (_instance == null)
            {
                throw new System.Exception("TextManager instance not created!");
            }
            Debug.Log("TextManager instance destroyed.");
            _instance = null;
        }

        public static TextManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Parses a file where a line of the form ::ID:: starts an entry and the lines that follow
        /// are its text. Lines are trimmed, blank lines and lines starting with // are skipped, and
        /// a literal backslash-n becomes a newline. Example: the lines ::HELLO::, Hi, and there
        /// followed by a literal \n and friend store HELLO as "Hi there", a newline, then "friend".
        /// </summary>
        private void ImportTranslations(TextAsset file)
        {
            var lineCount = 0;
            using (var reader = new StringReader(file.text))
            {
                string translationId = null;
                StringBuilder currentTranslationText = new StringBuilder();

                while(true)
                {
                    // Counted before the skip checks, so the warning's line number matches the raw
                    // file line, blank and comment lines included.
                    lineCount += 1;
                    string line = reader.ReadLine();

                    var isTheEndOfFile = (line == null);

                    if (isTheEndOfFile)
                    {
                        // At end of file an empty line goes through the same flush branch below,
                        // so the last entry gets stored.
                        line = string.Empty;
                    }
                    else
                    {
                        line = line.Trim();

                        if (line.Length == 0)
                        {
                            continue;
                        }
                    
                        if (line.StartsWith("//"))
                        {
                            continue;
                        }

                        line = line.Replace("\\n", "\n");
                    }

                    // The ID check runs after trimming, so an indented "  ::X::  " still counts as
                    // an ID line.
                    var newIdFound = line.StartsWith("::") && line.EndsWith("::");

                    if (newIdFound || isTheEndOfFile)
                    {
                        // Flushes the entry collected since the previous ID; text that appears
                        // before the first ID is never stored.
                        if (translationId != null)
                        {
                            if (currentTranslationText.Length == 0)
                            {
                                DebugUtils.LogWarning("Translation ::{0}:: has no text!", translationId);
                            }

                            // A repeated ID, within one file or across files of the same language,
                            // is logged but still stored, so the later text wins.
                            if (_translations.ContainsKey(translationId))
                            {
                                DebugUtils.LogError("ID translated twice: {0}", translationId);
                            }
                            _translations[translationId] = currentTranslationText.ToString();
                            currentTranslationText.Length = 0; // Clears the string builder!
                        }

                        if (newIdFound)
                        {
                            // Strips two colons from each end: "::MENU_START::" gives
                            // "MENU_START".
                            translationId = line.Substring(2, line.Length - 4);
                        }

                        if (isTheEndOfFile)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (translationId == null)
                        {
                            DebugUtils.LogWarning("Unexpected text at line {0} in {1}: {2}", lineCount, file.name, line);
                        }
                        else
                        {
                            // The space goes only between joined lines, so a one-line entry gets
                            // no extra spaces.
                            if (currentTranslationText.Length > 0)
                            {
                                currentTranslationText.Append(" ");
                            }
                            currentTranslationText.Append(line);
                        }

                    }
                }
            }
        }

        public void LoadLanguage(string languageName)
        {
            DebugUtils.LogInfo("Unloading previous language.");
            // Cleared first so keys from the previous language do not stay behind.
            _translations.Clear();

            DebugUtils.LogInfo("Loading '{0}' language ...", languageName);
            _currentLanguage = languageName;

            // Example: "English" loads every text asset under Resources/Texts/English.
            var path = string.Format("Texts/{0}", languageName);
            var files = Resources.LoadAll<TextAsset>(path);

            foreach(var file in files)
            {
                ImportTranslations(file);
            }

            DebugUtils.LogInfo(string.Format("Loaded {0} translations!", _translations.Count));

            if (GeneralConfig.DisplayTranslationWordCount)
            {
                DisplayWordCount();
            }
        }

        public void DisplayWordCount()
        {
            int wordCount = 0;
            int charCount = 0;
            foreach (string key in _translations.Keys)
            {
                string line = _translations[key];

                // Split() with no arguments splits on any whitespace, and runs of whitespace give
                // empty entries that still count as words with zero characters: "a  b" counts 3
                // words and 2 characters.
                string[] allWordsInLine = line.Split();
                foreach (string word in allWordsInLine)
                {
                    ++wordCount;
                    charCount += word.Length;
                }

            }
            DebugUtils.LogWarning("'{2}' word count: {0}, Char count: {1}", wordCount, charCount, _currentLanguage);
        }

        string ReplaceWithAsterix(string translation)
        {
            var arr = new StringBuilder(translation.Length);
            // Whitespace, newlines included, is kept so line breaks and word lengths survive: "Hi
            // there" becomes "** *****".
            foreach (var c in translation)
            {
                if (char.IsWhiteSpace(c))
                {
                    arr.Append(c);
                }
                else
                {
                    arr.Append("*");
                }
            }
            return arr.ToString();
        }

        public TextManagerMode GetTextManagerMode()
        {
            return _mode;
        }
        public void SetTextManagerMode(TextManagerMode newMode)
        {
            _mode = newMode;
        }

        public string Translate(string id)
        {
            if (id == null)
            {
                // A null ID returns this fixed text without logging anything.
                return "TOTO";
            }
            // Missing keys are checked before the mode, so they show as missing in every mode.
            // Example: ID "QUIT" with language "French" returns "!!MISSING::QUIT::French!!".
            if (!_translations.ContainsKey(id))
            {
                DebugUtils.LogError("Translation key not found for language '{0}': {1}", _currentLanguage, id);
                return string.Format("!!MISSING::{0}::{1}!!", id, _currentLanguage);
            }
            string translation = _translations[id];

            switch (_mode)
            {
                case TextManagerMode.Normal:
                    return translation;
                case TextManagerMode.Asterix:
                    return ReplaceWithAsterix(translation);
                case TextManagerMode.DisplayIds:
                    return string.Format("::{0}::", id);
                default:
                    // Reached only for a value outside the three enum members, such as one cast
                    // from an int.
                    throw new System.Exception("Unhandled TextManagerMode!");
            }
        }

        /// <summary>
        /// Matches come back in dictionary enumeration order, unsorted; an empty prefix matches
        /// every key.
        /// </summary>
        public List<string> FindIdsStartingWith(string prefix)
        {
            var result = new List<string>();

            foreach (var key in _translations.Keys)
            {
                if (key.StartsWith(prefix))
                {
                    result.Add(key);
                }
            }

            return result;
        }

    }

}
