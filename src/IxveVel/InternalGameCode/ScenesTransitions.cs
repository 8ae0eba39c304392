/*
 * Drives the transition screen between maps and save loads. Every entry point first calls
 * OnStartLoading, which records the optional end-of-map panel, shows the loading label, hides the
 * Next button and opens the transition UI; loading then goes through GameManager. When loading
 * ends, OnFinishLoading either reveals the Next button because a panel was recorded, leaving
 * OnClickNextSceneButton to continue, or starts the level at once. RestartToMap picks the map
 * after the current one in GeneralConfig.GameMaps and carries the surviving characters into the
 * character selection list.
 */
using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode
{
   using System.Collections;
   using System.Collections.Generic;

   public static class ScenesTransitions
   {

      /// <summary>
      /// The child is found lazily and cached; Unity's overloaded == treats a destroyed object as
      /// null, so the lookup runs again if the cached object was destroyed.
      /// </summary>
      private static GameObject _loadingLabel;
      private static GameObject LoadingLabel
      {
         get
         {
            if (_loadingLabel == null)
            {
               _loadingLabel = HUDGeneral.TransitionScreenGameObject.transform.Find("TransitionPanel/Loading").gameObject;
            }
            return _loadingLabel;
         }
      }
      
      private static GameObject _nextButton;
      private static GameObject NextButton
      {
         get
         {
            if (_nextButton == null)
            {
               _nextButton = HUDGeneral.TransitionScreenGameObject.transform.Find("TransitionPanel/Next").gameObject;
            }
            return _nextButton;
         }
      }
      
      /// <summary>
      /// OnStartLoading sets this, and OnFinishLoading and OnClickNextSceneButton read it; null
      /// means there is no end-of-map panel, so loading finishes straight into the level.
      /// </summary>
      private static GameObject _lastTransitionPanelDisplayed = null;
      
      public static void LoadUserSave(string fileName)
      {
         // Null means no end-of-map panel, so OnFinishLoading starts the game directly instead of
         // waiting for the Next button.
         OnStartLoading(null);
         GameManager.Instance.StartCoroutine(LoadSaveAsync(fileName));
      }

      public static void LoadAutoSave()
      {
         OnStartLoading(null);
         GameManager.Instance.StartCoroutine(LoadSaveAsync("SC.save.AutoSave.xml"));
      }

      public static void LoadQuickSave()
      {
         OnStartLoading(null);
         GameManager.Instance.StartCoroutine(LoadSaveAsync("SC.save.QuickSave.xml"));
      }
      
      
      private static IEnumerator LoadSaveAsync(string saveName)
      {
         yield return 0; // Error if you dont put this here.
         // This runs one frame after the coroutine starts, after OnStartLoading has opened the
         // transition screen.
         GameManager.Instance.Serializer.LoadGameFromDisk(saveName);
         GameManager.Instance.CoroutineEnd();
      }
      
      public static void LoadAndStartMap(
          string mapName, DifficultyLevels difficulty, GameObject transitionScreenToShow, bool newGame)
      {
         OnStartLoading(transitionScreenToShow);
         GameManager.Instance.LoadAndStartMap(mapName, difficulty, newGame);
      }

      public static void BackToMainTitle()
      {
         GameManager.Instance.Map07EndingStopGameAndGoBackToTitleScreen();
      }
      
      public static void MoveToNextMap()
      {
         // The checkpoint is saved before the game-started assertion and before RestartToMap
         // empties the people list.
         GameManager.Instance.SaveCheckpoint();

         DebugUtils.Assert(GameManager.Instance.GameStarted, "Should not call 'MoveToNextMap' when no game started!");
         // Passing the current map level makes RestartToMap load the map after it, not the current
         // one.
         RestartToMap(GameManager.Instance.CurrentMapLevel, GameManager.Instance.DifficultyLevel);
      }
      
      //LOAD LEVEL WITH SELECTED CHARACTERS
      public static void RestartToMap(MapLevels mapLevel, DifficultyLevels difficultyLevel)
      {
         // Retrieve transition panels
         string transitionCurrentMapName = GeneralConfig.MapLevelEnumToMapName(mapLevel);
         // A null or empty name skips the lookup; the warning below fires whenever no panel object
         // is found, and the next map then loads with no end-of-map panel.
         string transitionPanelGameObjectName = GeneralConfig.GetTransitionPanelGameObjectNameForEndOfLevel(mapLevel);
         Transform transitionPanel = null;
         
        
         if (!string.IsNullOrEmpty(transitionPanelGameObjectName))
         {
            transitionPanel = HUDGeneral.TransitionScreenGameObject.transform.Find(
                string.Format("TransitionPanel/{0}",transitionPanelGameObjectName));
         }
         if (transitionPanel == null)
         {
            DebugUtils.LogWarning("Could not find transition panel object for end of map: {0}", transitionCurrentMapName);  
         }

         // REFRESH PLAYER LIST
         NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap = new List<CharacterStateInternal>();
         // After Level01, three newly created characters are added to the list ahead of the
         // characters still alive.
         if(mapLevel == MapLevels.Level01)
         {
            NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Add((CharacterStateInternal)GameState.Instance.CreateCharacter(new LeoricCharacter()));
            NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Add((CharacterStateInternal)GameState.Instance.CreateCharacter(new CecaeliaCharacter()));
            NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Add((CharacterStateInternal)GameState.Instance.CreateCharacter(new MicahCharacter()));
         }
         // Each remaining character is healed so its CurrentHP equals its Combat stat and is then
         // added to the list; the people list is emptied afterwards, so the selection screen's
         // list is what carries characters into the next map.
         foreach(CharacterStateInternal character in GameManager.Instance.GetPeopleList())
         {
            // FULL HP
            character.CurrentHP = character.Stats.Combat;
            NGUICharactersSelectionScreen.Instance.CharactersListAtTheEndOfTheMap.Add(character);
         }
         GameManager.Instance.ClearPeopleList();  

         // Select level to restart
         string nextMapName = null;
         // The loop takes the entry right after the case-insensitive match of the current map
         // name. Example: with GameMaps {A, B, C} and current "b", found is set at B and C is
         // taken on the next pass; for C, or for a name not in the list, nextMapName stays null.
         bool found = false;
         foreach (string mapName in GeneralConfig.GameMaps)
         {
            if (found)
            {
               nextMapName = mapName;
               break;
            }
            if (string.Compare(mapName, transitionCurrentMapName, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
               found = true;
            }
         }

         if (nextMapName == null)
         {
            // No more levels -> restart the game
            BackToMainTitle();
         }
         else
         {
            // newGame is false here, so OnFinishLoading will not generate starting characters even
            // when no panel was found.
            LoadAndStartMap(nextMapName, difficultyLevel, transitionPanel != null ? transitionPanel.gameObject : null, false);
         }
      }
      
      private static void OnStartLoading(GameObject transitionScreenToShow)
      {
         _lastTransitionPanelDisplayed = transitionScreenToShow;
         
         // Show message
         if (transitionScreenToShow != null)
         {
            // The panel stays active until OnClickNextSceneButton hides it.
            transitionScreenToShow.SetActive(true);
         }
         LoadingLabel.SetActive(true);
         NextButton.SetActive(false);
         
         // Show transition screen while loading
         NGUITransitionScreen.Instance.OpenUI();
      }

      public static void OnFinishLoading(bool newGame)
      {
         // Channel towards appropriate screen
         if (_lastTransitionPanelDisplayed != null)
         {
            // An end-of-map panel was shown, so the loading label is swapped for the Next button
            // and the level is not started here; OnClickNextSceneButton continues from this point.
            LoadingLabel.SetActive(false);
            NextButton.SetActive(true);
         }
         else
         {
            // Make sure to start the game with starting characters if heroes count equal zero which is the default for the first level
            if (!NGUICharactersSelectionScreen.Instance.IsUIOpened && newGame)
            {
               // This runs only for a new game and only while the character selection screen is
               // closed, using the starting characters configured for the current map.
               GameConfig.GenerateCharactersOnNewGame(GameConfig.GetStartingCharactersForMap(GameManager.Instance.CurrentMapLevel));
            }
            // Normal start
            GameManager.Instance.StartLevelAfterTransitionScreen();
            NGUITransitionScreen.Instance.CloseUI();
         }
      }
      
      // PAGE OF END OF MAP
      public static void OnClickNextSceneButton()
      {
          DebugUtils.Assert(_lastTransitionPanelDisplayed != null, "Should not call 'OnClickNextSceneButton' when _lastTransitionPanelDisplayed is null");
          
          _lastTransitionPanelDisplayed.SetActive(false);
          // On Level01 the game starts straight away with generated starting characters and
          // advances the turn phase; on any other map the player goes to the character selection
          // screen, which holds the list built in RestartToMap.
          if (GameState.Instance.CurrentMapLevel == MapLevels.Level01)
          {
              GameConfig.GenerateCharactersOnNewGame(GameConfig.GetStartingCharactersForMap(GameManager.Instance.CurrentMapLevel));  
              GameManager.Instance.StartLevelAfterTransitionScreen();
              NGUITransitionScreen.Instance.CloseUI();
              GameManager.Instance.AdvanceTurnPhase();
          }
          else
          {
              // GO TO PRE-MAP SCREEN
              NGUICharactersSelectionScreen.Instance.OpenUI();
              NGUITransitionScreen.Instance.CloseUI();
          }
      }
      
      /// <summary>
      /// True while the transition UI is open, from OnStartLoading until OnFinishLoading or
      /// OnClickNextSceneButton closes it.
      /// </summary>
      public static bool IsInTransition
      {
         get
         {
            return NGUITransitionScreen.Instance.IsUIOpened;
         }
      }
   }
}
