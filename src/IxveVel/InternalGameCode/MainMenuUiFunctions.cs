using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace IxveVel.InternalGameCode
{
    // Hold the logic for the buttons, because Unity sucks! 
    // These functions have to be public so the button GO's can see them 
    // in their respective Unity Editor OnClick list
    public class MainMenuUiFunctions : MonoBehaviour
    {
        // Constant strings
        public const string newGameString = "New Save Game";

        public GameObject _loadGamesPanel;
        public GameObject _savedGameButton;
        private Button _restartGameButton;
        private Button _resumeGameButton;
        private string _newGameMapToStart;

        private MenuManager _menuManager;
        private bool _isSaveMode;
        public float testVar = 1f;
        public int ButtonHeight = 200;

        // Use this for initialization
        private void Start()
        {            
            // Start looks up its objects by hierarchy path, so renaming or moving any of these
            // objects in the scene breaks the menu. Restart and Resume stay hidden until a game is
            // running.
            _restartGameButton = GameObject.Find("Canvas/Panel UI/Panel Main Menu/Restart Map").GetComponent<Button>();
            _restartGameButton.gameObject.SetActive(false);
            _resumeGameButton = GameObject.Find("Canvas/Panel UI/Panel Main Menu/Resume Game").GetComponent<Button>();
            _resumeGameButton.gameObject.SetActive(false);
            _loadGamesPanel = GameObject.Find("Canvas/Panel Load Game/Scroll View/Panel");
            // The scroll content panel is kept for later, but its grandparent (the whole Load Game
            // panel) is what gets hidden.
            _loadGamesPanel.transform.parent.parent.gameObject.SetActive(false);

            _menuManager = GameObject.Find("Menu Manager").GetComponent<MenuManager>();
        }

        private static GameObject LoadGamePanel
        {
            get { return GameObject.Find("Canvas/Panel Load Game"); }
        }

        private void Update()
        {
            // The IsActive checks make SetActive run only when the game-started state and the
            // button visibility disagree, not on every frame.
            if (GameManager.Instance.GameStarted && !_resumeGameButton.IsActive())
            {
                _resumeGameButton.gameObject.SetActive(true);
                _restartGameButton.gameObject.SetActive(true);
            }

            if (_resumeGameButton.IsActive() && !GameManager.Instance.GameStarted)
            {
                _resumeGameButton.gameObject.SetActive(false);
                _restartGameButton.gameObject.SetActive(false);
            }
        }

        public void RestartMap()
        {
            ClosePopUp();
            GameManager.Instance.RestartLevel();
        }

        public void OnNewGame()
        {
            // With cheat inputs on, the player picks the map first; otherwise the configured
            // starting map is used. Both paths end at the difficulty picker.
            if (DebugCommands.CheatInputsEnabled)
                _menuManager.ReplaceMenu(_menuManager.panelMapPicker);
            else
            {
                string startingMap = GeneralConfig.GetStartingMap();
                OnNewGame(startingMap);
            }
        }

        private void OnNewGame(string mapName)
        {
            // The map is held here until a difficulty is chosen, because the difficulty button
            // only carries the difficulty.
            _newGameMapToStart = mapName;
            _menuManager.ReplaceMenu(_menuManager.panelDifficultyPicker);
        }

        public void OnMapPicked(string levelName)
        {
            OnNewGame(levelName);
        }

        public void OnSelectDifficultyLevel(string diff)
        {
            // The button string must match an enum name exactly, case included; an unknown string
            // does nothing.
            foreach (DifficultyLevels level in System.Enum.GetValues(typeof(DifficultyLevels)))
            {
                if (level.ToString() == diff)
                {
                    OnSelectDifficultyLevel(level);
                    break;
                }
            }
        }

        private void OnSelectDifficultyLevel(DifficultyLevels level)
        {
            ScenesTransitions.LoadAndStartMap(_newGameMapToStart, level, null, true);
            ClosePopUp();
            // Cleared so a later difficulty click cannot reuse a previously chosen map.
            _newGameMapToStart = null;
        }

        public void OnLoadGame(string fileName)
        {
            DebugUtils.LogInfo("Calling 'OnLoadGame' for file: {0}", fileName);

            LoadGamePanel.SetActive(false);
            ScenesTransitions.LoadUserSave(fileName);
            ClosePopUp();
        }

        public void OnLoadAutoSaveGame()
        {
            ScenesTransitions.LoadAutoSave();
            ClosePopUp();
        }

        public static void LoadAutoSave()
        {
            // Does nothing when no autosave file is listed, so this can be called unconditionally.
            if (!AutosaveFileExists())
                return;

            ScenesTransitions.LoadAutoSave();
        }

        private static bool AutosaveFileExists()
        {
            foreach (string files in GameManager.Instance.Serializer.GetAvailableSaveGames())
            {
                // Exact, case-sensitive match against the listed file name.
                if ("SC.save.AutoSave.xml" == files)
                    return true;
            }
            return false;
        }

        public static void LoadQuickSave()
        {
            if (!QuicksaveFileExists()) 
                return;

            ScenesTransitions.LoadQuickSave();
        }

        private static bool QuicksaveFileExists()
        {
            foreach (string files in GameManager.Instance.Serializer.GetAvailableSaveGames())
            {
                if ("SC.save.QuickSave.xml" == files)
                    return true;
            }
            return false;
        }

        public void OnSaveGame()
        {
            ShowSavedGameList(true);
        }

        public void OnClickSaveGameButton(string buttonName, string saveGameName)
        {
            if (buttonName == newGameString)
            {
                // A new save gets the lowest positive number not already used. For example, saves
                // named 1, 2 and 4 give 3. Non-numeric names map to -1, which never collides
                // because the search starts at 1.
                int i = 1;
                List<string> saveGames = GameManager.Instance.Serializer.GetAvailableSaveGames();
                List<int> justSaveNames = saveGames.ConvertAll<int>(saveGameStr =>
                {
                    string name = GetSavedGameNameFromFile(saveGameStr);
                    int val;
                    if (int.TryParse(name, out val))
                        return val;
                    return -1;
                });
                while (true)
                {
                    if (!justSaveNames.Contains(i))                    
                        break;
                    i++;
                }
                GameManager.Instance.Serializer.SaveGame(i.ToString());
                ClosePopUp();
            }
            else
            {
                // An existing slot asks for confirmation first. The Yes button is handed the bare
                // save name, not the file name.
                OverwriteSaveGame overwriteSaveGame = _menuManager.modalPanelOverwrite.transform.FindChild("Dialogue Panel/Button Panel/ButtonYes").gameObject.GetComponent<OverwriteSaveGame>();
                _menuManager.modalPanelOverwrite.SetActive(true);
                overwriteSaveGame.SetFileNameAndOverwriteSaveGame(GetSavedGameNameFromFile(saveGameName));
            }
        }

        public void OverwriteSaveGame(string gameName)
        {
            GameManager.Instance.Serializer.SaveGame(gameName);
            _menuManager.modalPanelOverwrite.SetActive(false);
            ClosePopUp();
        }

        public void OnQuit()
        {
            Init.Quit();
        }

        private HUDMainMenu GetHUDMainMenu()
        {
            return HUDGeneral.RootGameObject.GetComponent<HUDMainMenu>();
        }

        public void ClosePopUp()
        {
            GetHUDMainMenu().ClosePopup();
        }

        public void ShowSavedGameList(bool saveMode)
        {
            _isSaveMode = saveMode;
            // In save mode one extra slot is counted for the "New Save Game" button, so that slot
            // gets its share of the height.
            int totalNumberOfSaves = GameManager.Instance.Serializer.GetAvailableSaveGames().Count;

            if (_isSaveMode)
                totalNumberOfSaves++;

            // Delete all the buttons, since either we have new ones to show or it is the first time we are showing this
            foreach (Transform child in _loadGamesPanel.transform)
            {
                // Unity's Destroy takes effect after this frame. This is harmless here because
                // layout comes from anchors, not from the child count.
                Destroy(child.gameObject);
            }
            AjustPanelSize(totalNumberOfSaves);

            // Redraw all buttons again
            int i = 0;
            foreach (string savedGame in GameManager.Instance.Serializer.GetAvailableSaveGames())
            {
                // The index must follow the serializer's list order, so each button maps to the
                // right file.
                CreateSavedFileButton(i, savedGame, _isSaveMode, GameManager.Instance.Serializer.GetGameLastWriteTime(savedGame), totalNumberOfSaves);
                i++;
            }

            /// add the option to create a NEW save game at the end of the list
            /// <remarks>The reason it is not at the top is because it is  not as easy
            /// as i thought it would be to add remove add buttons into the list. 
            /// <para>when you select a save button it HAS to exactly match the save 
            /// list. so if the save list is A,B,C then selecting C returns the file [2],
            /// however if you remove them that changes to [0].  if the newGame is first</para>
            /// then it will be shifted but the return index will not be...
            /// </remarks>   
            if (_isSaveMode)
            {
                // The new-save button takes the last slot, index equal to the number of existing
                // saves.
                CreateSavedFileButton(i, newGameString, _isSaveMode,
                    newGameString, totalNumberOfSaves);
                _loadGamesPanel.transform.parent.parent.Find("Load Game Text").GetComponent<Text>().text = "Save Game";
            }
            else
            {
                _loadGamesPanel.transform.parent.parent.Find("Load Game Text").GetComponent<Text>().text = "Load Game";
                i++;
            }
        }

        //Refresh the list of saved games (used after deleting a save game
        public void RefreshSaveGamePanel()
        {
            // This redraws through the component on the Menu Manager's object, reusing the last
            // load/save mode.
            _menuManager.GetComponent<MainMenuUiFunctions>().ShowSavedGameList(_isSaveMode);
        }

        private void AjustPanelSize(int numberOfSavedGames)
        {
            //final position of the panel, 0,0,0,0 because if not the 
            //panel will be smaller.
            _loadGamesPanel.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            // The panel's bottom offset is 240 - 100 per entry. With 2 entries it is 40; with 5 it
            // is -260, which stretches the panel down so the scroll view has more to scroll.
            _loadGamesPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0, 240 - numberOfSavedGames * 100);

        }

        /// <summary>
        /// Show the the saved game column in the screen
        /// </summary> 
        private void CreateSavedFileButton(int i, string savedGameName, bool saveMode, string lastWriteTime, int numberOfSavedGames)
        {
            float numberOfSavedGamesFloat = numberOfSavedGames;

            // Zero slots means no buttons. This also keeps the 1/n below from dividing by zero.
            if (numberOfSavedGamesFloat == 0f)
                return;

            GameObject go = Instantiate(_savedGameButton, transform.position, Quaternion.identity) as GameObject;
            go.transform.SetParent(_loadGamesPanel.transform, false);

            //Final position of the buttons
            RectTransform rcTransform = go.GetComponent<RectTransform>();
            // Slot i spans (n-i-1)/n to (n-i)/n of the height, with slot 0 at the top. For n=4,
            // i=1 covers 0.5 to 0.75. Horizontally it spans 3% to 95%.
            rcTransform.anchorMax = new Vector2(.95f, 0 + (numberOfSavedGamesFloat - i) * (1f / numberOfSavedGamesFloat));
            rcTransform.anchorMin = new Vector2(.03f, 0 + (numberOfSavedGamesFloat - (i + 1)) * (1f / numberOfSavedGamesFloat));
            // Zero offsets make the button fill its anchor rectangle exactly.
            rcTransform.offsetMax = Vector2.zero;
            rcTransform.offsetMin = Vector2.zero;

            go.transform.FindChild("SaveGameButton").GetComponent<LoadButton>().isSaveMode = saveMode;

            go.name = savedGameName;
            if (savedGameName != newGameString)
            {
                go.transform.FindChild("SaveGameButton/Text").GetComponent<Text>().text = "Save Game " + GetSavedGameNameFromFile(savedGameName) + " " + lastWriteTime;
                // The button keeps the stripped name (e.g. "3"), not the full file name.
                go.transform.FindChild("SaveGameButton").GetComponent<LoadButton>().saveGameName = GetSavedGameNameFromFile(savedGameName);                
            }
            else
            {
                go.transform.FindChild("SaveGameButton/Text").GetComponent<Text>().text = newGameString;
                // The new-save entry is not a file, so it has no delete button.
                go.transform.FindChild("DeleteButton").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Get the saved game name from the file name: the segment between the
        /// last two dots, e.g. "SC.save.AutoSave.xml" gives "AutoSave".
        /// <para>If the file name has fewer than two dots it is returned as is.</para>
        /// </summary>
        private string GetSavedGameNameFromFile(string fileName)
        {
            List<int> indexsOfDot = new List<int>();

            bool keepLooping = true;
            int dotIndex = -1;       
            while (keepLooping)
            {
                dotIndex = fileName.IndexOf('.', dotIndex + 1);
                if (dotIndex == -1)
                {
                    keepLooping = false;
                }
                else
                {
                    indexsOfDot.Add(dotIndex);
                }
            }

            // Example: "SC.save.12.xml" has dots at 2, 7 and 10. The name starts at 8 with length
            // 10-7-1 = 2, giving "12".
            if (indexsOfDot.Count >= 2)
            {
                int length = ((indexsOfDot[indexsOfDot.Count - 1]) - (indexsOfDot[indexsOfDot.Count - 2])) - 1;

                return fileName.Substring(indexsOfDot[indexsOfDot.Count - 2] + 1, length);
            }                       

            return fileName;
        }
    }
}
