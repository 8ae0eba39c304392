using System;
using System.Text;
using IxveVel.InternalGameCode;
using UnityEngine;
using IxveVel.Public;

/// <summary>
/// Buttons on the dashboard and various UIs will be assigned a related 'AutoButton' component to handle automatic
/// responses to button clicks.
/// </summary>
public class AutoButton : MonoBehaviour
{
    /// <summary>
    /// Must be a value that both switches below handle, or they throw.
    /// </summary>
    public AutoButtonType Type;     // Designates the type of button being handled

    // Cahed components
    private UIButton _button;

    private void Start()
    {
        _button = GetComponent<UIButton>();
        // Start runs after Awake on all objects, so a UIButton added beside this in the same frame
        // is found.
        DebugUtils.Assert(_button != null, "Could not find UIButton associated with AutoButton!");
    }

    // Every frame we poll a function to see if our button is enabled
    private void Update()
    {
        // Before the game starts, the button's enabled state is left as it is.
        if (GameManager.Instance.GameStarted)
        {
            _button.isEnabled = IsButtonEnabled();
        }
    }

    /// <summary>
    /// Callback from the button click that invokes our 'HandleButtonClick'
    /// </summary>
    private void OnClick()
    {
        // This is a little confusing but 'HandleButtonClick' will only have an effect if the button is enabled.
        // 'OnClick' will still be called if the collider is activated, even if the button is disabled.
        HandleButtonClick();
    }

    /// <summary>
    /// Determines if the button is currently active.  This is checked on button click, but also every frame and used
    /// to grey out our button (so it cannot be clicked).
    /// </summary>
    private bool IsButtonEnabled()
    {
        // The default case throws, so any new AutoButtonType needs a case here and in
        // HandleButtonClick.
        switch (Type)
        {
            case AutoButtonType.EndOfTurnButton:
                // EndOfTurnButton is enabled if:
                // 1) HUD should be showing the button
                // 2) HUD has processed events and deemed it's alright to end our turn
                // 3) We're still in the player action phase
                return HUDGeneral.IsEndTurnButtonShowing &&
                       HUDGeneral.CanEndTurn &&
                       GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions;

            case AutoButtonType.ItemsListButton:
            case AutoButtonType.CharactersListButton:
                // ItemsListButton is enabled when:
                // 1) Character list is opened       OR
                // 2) Items list is opened           OR
                // 3) HUD has no modal window opened (e.g. showing story dialog)
                // ---> AND
                // 4) Tutorial manager hasn't locked it.
                bool listsActive = (IsCharacterListOpened() || IsItemsListOpened());
                // An open list keeps both list buttons usable even while a modal window is
                // flagged, so the list can still be toggled closed.
                return (listsActive || !HUDGeneral.IsModalWindowOpened) &&
                       !TutorialManager.IsTutorialBlockingPopupOpened;

            case AutoButtonType.ContinueVictoryOrDefeat:
                // ContinueVictoryDefeat is always enabled since it can only be clicked when screen is opened at the
                // end of the game
                return true;

            case AutoButtonType.CharacterScreen:
            case AutoButtonType.CloseCharacterScreen:
            case AutoButtonType.TransitionScreenNextButton:
            case AutoButtonType.ObjectiveScreenButton:
            case AutoButtonType.LoadAutosave:
            case AutoButtonType.LoadGame:
            case AutoButtonType.MainMenu:
            case AutoButtonType.RestartLevel:
            case AutoButtonType.CloseReportScreen:
            case AutoButtonType.CraftingScreenModalYes:
            case AutoButtonType.CraftingScreenModalNo:
                return true;

            default:
                throw new Exception("Unhandled AutoButtonType!");
        }
    }

    /// <summary>
    /// Checks to see if the button is enable and performs the necessary button operation.
    /// </summary>
    private void HandleButtonClick()
    {
        if (IsButtonEnabled())
        {
            switch (Type)
            {
                case AutoButtonType.EndOfTurnButton:
                    GameManager.Instance.OnPlayerEndActionPhase();
                    break;

                case AutoButtonType.CharactersListButton:
                    // Character lists have to be opened each time the button is clicked, since characters can be
                    // added or removed
                    bool wasPopupVisible = IsCharacterListOpened();
                    ClosePopupScreenIfOpen();
                    if (!wasPopupVisible)
                    {
                        ShowCharacterListPopup();
                    }
                    break;

                case AutoButtonType.ItemsListButton:
                    // Items list can just be toggled (no need to populate each time like the character list)
                    bool wasItemsVisible = IsItemsListOpened();
                    // From here, true means the list should be shown.
                    wasItemsVisible = !wasItemsVisible;
                    if (wasItemsVisible)
                    {
                        ShowItemsListPopup();

                        UIGrid itemsGrid = NGUIHUDDashboard.Instance.ItemGrid.GetComponent<UIGrid>();
                        // The grid is enabled only after the items are placed.
                        itemsGrid.enabled = true;
                    }
                    else
                    {
                        NGUIHUDDashboard.Instance.TryCloseItemsList();
                    }
                    break;

                case AutoButtonType.ContinueVictoryOrDefeat:
                    // A win clears the unequipped items before moving to the next map; a loss
                    // returns to the title.
                    if (NGUIVictoryScreen.Instance.IsVictorious)
                    {
                        GameManager.Instance.ClearUnequippedItemsList();
                        ScenesTransitions.MoveToNextMap();
                    }
                    else
                    {
                        ScenesTransitions.BackToMainTitle();
                    }
                    break;

                case AutoButtonType.CharacterScreen:
                    // If character screen is pressed then we launch a character screen for every active skill
                    // panel (skills 'filter' out multiple selected characters).  Only first character shows
                    // radar chart (they all show a table which is rather small anyway so not much purpose for
                    // multiple charts).
                    int idx = 0;
                    // Only the first selected character gets a screen; the others are just
                    // counted. An empty selection opens nothing.
                    foreach (CharacterStateInternal character in CharacterTokenSelector.Instance.GetSelectedCharacters())
                    {
                        if (idx == 0)
                        {
                            ShowCharacterScreen(character);
                        }
                        ++idx;
                    }
                    
                    break;

                case AutoButtonType.TransitionScreenNextButton:
                    ScenesTransitions.OnClickNextSceneButton();
                    break;

                case AutoButtonType.ObjectiveScreenButton:
                    OpenObjectiveScreen();
                    break;

                case AutoButtonType.LoadAutosave:
                    MainMenuUiFunctions.LoadAutoSave();
                    break;

                case AutoButtonType.LoadGame:
                    GameManager.Instance.ShowMainMenu(false);
                    DebugUtils.AssertWarning(true, "TODO Direct to load screen");
                    break;

                case AutoButtonType.MainMenu:
                    // After a defeat, the victory screen is closed and the game stopped before the
                    // main menu shows.
                    if (NGUIVictoryScreen.Instance.IsUIOpened) // Verify if the victory screen is opened (in case of a defeat)
                    {
                        NGUIVictoryScreen.Instance.CloseUI();
                        GameManager.Instance.StopGame(true, false);
                    }

                    GameManager.Instance.ShowMainMenu(false);
                    break;

                case AutoButtonType.RestartLevel:
                    GameManager.Instance.RestartLevel();
                    break;

                case AutoButtonType.CloseCharacterScreen:
                    CloseCharacterScreen();
                    break;

                case AutoButtonType.CloseReportScreen:
                    HUDStoryDialog.CloseReportScreen();
                    break;

                case AutoButtonType.CraftingScreenModalYes:
                    NGUICraftingScreen.Instance.AcceptItemSwitch();
                    break;

                case AutoButtonType.CraftingScreenModalNo:
                    NGUICraftingScreen.Instance.ModalPanel.SetActive(false);
                    break;

                default:
                    throw new Exception("Unhandled AutoButtonType!");
            }
        }
    }

    /// <summary>
    /// Returns whether or not the first Fortress hotspot has been visited on Map 2.
    /// </summary>
    /// <returns><c>true</c>, if fortress has been visited map02, <c>false</c> otherwise.</returns>
    public static bool HasFortressBeenVisitedMap02()
    {
        bool alreadyPlayed = false;
        bool triggerFound = false;

        // If several hotspots carry this trigger, the last one visited sets the result.
        GameState.Instance.VisitAllHotspots(delegate (IHotspotState hotspot)
        {
            // Get the Fortress story trigger.
            ITrigger trigger = hotspot.GetTriggerForType(typeof(Map02StoryPlug));
            if (trigger != null)
            {
                triggerFound = true;
                Map02StoryPlug story = (Map02StoryPlug)trigger;
                alreadyPlayed = story.VerifyAlreadyPlayed();
            }
        }, true);

        // With no trigger found, this asserts and returns false.
        DebugUtils.Assert(triggerFound, "Trigger Map02StoryPlug should be found in map 2");

        return alreadyPlayed;
    }

    /// <summary>
    /// Returns whether or not the Eldrich Room has been visited on Map 6.
    /// </summary>
    /// <returns><c>true</c>, if Eldrich has been found map06, <c>false</c> otherwise.</returns>
    public static bool HasEldrichBeenFoundMap06()
    {
        bool alreadyPlayed = false;
        bool triggerFound = false;

        // If several hotspots carry this trigger, the last one visited sets the result.
        GameState.Instance.VisitAllHotspots(delegate (IHotspotState hotspot)
        {
            // Get the Eldrich Room.
            ITrigger trigger = hotspot.GetTriggerForType(typeof(Map06StoryEldrich));
            if (trigger != null)
            {
                triggerFound = true;
                Map06StoryEldrich eldrichRoom = (Map06StoryEldrich)trigger;
                alreadyPlayed = eldrichRoom.VerifyAlreadyPlayed();
            }
        }, true);

        DebugUtils.Assert(triggerFound, "Trigger Map06StoryEldrich should be found in map 06");

        return alreadyPlayed;
    }

    /// <summary>
    /// Returns whether or not the Meregan Room has been visited on Map 6.
    /// </summary>
    /// <returns><c>true</c>, if Meregan has been found map06, <c>false</c> otherwise.</returns>
    public static bool HasMereganBeenFoundMap06()
    {
        bool alreadyPlayed = false;
        bool triggerFound = false;

        // If several hotspots carry this trigger, the last one visited sets the result.
        GameState.Instance.VisitAllHotspots(delegate (IHotspotState hotspot)
        {
            // Get the Meregan Room.
            ITrigger trigger = hotspot.GetTriggerForType(typeof(Map06StoryMeregan));
            if (trigger != null)
            {
                triggerFound = true;
                Map06StoryMeregan mereganRoom = (Map06StoryMeregan)trigger;
                alreadyPlayed = mereganRoom.VerifyAlreadyPlayed();
            }
        }, true);

        DebugUtils.Assert(triggerFound, "Trigger Map06StoryMeregan should be found in map 06");

        return alreadyPlayed;
    }

    /// <summary>
    /// Builds the objective screen string based on the level's goals
    /// </summary>
    /// <param name="objectiveHeader">Objective header found in Text.xls</param>
    /// <param name="bulletTextObjectives">Bullet text objectives.</param>
    private void ObjectiveScreenStringBuilder(string objectiveHeader, System.Collections.Generic.List<UntranslatedText> bulletTextObjectives)
    {
        StringBuilder strBuilder = new StringBuilder();
        strBuilder.Append(Text.Get(objectiveHeader).Translate());

        foreach (UntranslatedText untrText in bulletTextObjectives)
        {
            strBuilder.Append("- ");
            strBuilder.Append(untrText.Translate());
        }

        // Use the Report Screen for objectives (thus creating a fake text id).
        // Add '_LAST_ONE' as a suffix to make it the last report that can be shown
        //      (e.g. when player presses 'show story/lore' he won't be able to see the objectives again...)
        ReportDialogScreen reportDialog = new ReportDialogScreen(UntranslatedText.CreateFakeText(strBuilder.ToString()));
        reportDialog.ReportImage = "ReportTokens/objective_screen_token";
        reportDialog.ForceStop = true;
        reportDialog.ShowLastOne();
    }

    // Makes the objective screen show up in a form of a Report Screen
    // Builds the objective screen string based on the level's goals
    private void OpenObjectiveScreen()
    {
        System.Collections.Generic.List<UntranslatedText> strListObjectivesOfTheLevel = new System.Collections.Generic.List<UntranslatedText>();

        // Cases of the currentMapLevel
        if (GameManager.Instance.CurrentMapLevel == MapLevels.RandomMap0)
        {
            strListObjectivesOfTheLevel.Add(Text.Get("Map00Objective_01"));
            ObjectiveScreenStringBuilder("Map00Objective_Header", strListObjectivesOfTheLevel);
        }
        else if (GameManager.Instance.CurrentMapLevel == MapLevels.Level01)
        {
            int count = GameManager.Instance.NumberOfCitySectorsOwnedOnMap01();
            strListObjectivesOfTheLevel.Add(Text.Get("Map01Objective_Header_01",count));
            strListObjectivesOfTheLevel.Add(Text.Get("Map01Objective_Header_02"));
            ObjectiveScreenStringBuilder("Map01Objective_Header", strListObjectivesOfTheLevel);
        }
        else if (GameManager.Instance.CurrentMapLevel == MapLevels.Level02)
        {
            //If the player hasn't passed by the fortress yet
            if (!HasFortressBeenVisitedMap02())
            {
                strListObjectivesOfTheLevel.Add(Text.Get("Map02Objective020_02")); //go to bunker
                strListObjectivesOfTheLevel.Add(Text.Get("Map02Objective020_03")); //go to wifi
                ObjectiveScreenStringBuilder("Map02Objective010_Header", strListObjectivesOfTheLevel);
            }
            else
            {
                int value = GameManager.Instance.NumberOfCounterWeightSectorsOwnedOnMap02();
                strListObjectivesOfTheLevel.Add(Text.Get("Map02Objective020_01", value.ToString())); //X CW controlled
                strListObjectivesOfTheLevel.Add(Text.Get("Map02Objective020_02")); //go to bunker
                strListObjectivesOfTheLevel.Add(Text.Get("Map02Objective020_03")); //go to wifi
                ObjectiveScreenStringBuilder("Map02Objective020_Header", strListObjectivesOfTheLevel);
            }
        }
        else if (GameManager.Instance.CurrentMapLevel == MapLevels.Level03)
        {
            strListObjectivesOfTheLevel.Add(Text.Get("Map03Objective_01"));
            strListObjectivesOfTheLevel.Add(Text.Get("Map03Objective_02"));
            ObjectiveScreenStringBuilder("Map03Objective_Header", strListObjectivesOfTheLevel);
        }
        else if (GameManager.Instance.CurrentMapLevel == MapLevels.Level04)
        {
            strListObjectivesOfTheLevel.Add(Text.Get("Map04Objective_01"));
            strListObjectivesOfTheLevel.Add(Text.Get("Map04Objective_02"));
            ObjectiveScreenStringBuilder("Map04Objective_Header", strListObjectivesOfTheLevel);
        }
        else if (GameManager.Instance.CurrentMapLevel == MapLevels.Level05)
        {
            strListObjectivesOfTheLevel.Add(Text.Get("Map05Objective_01"));
            strListObjectivesOfTheLevel.Add(Text.Get("Map05Objective_02"));
            ObjectiveScreenStringBuilder("Map05Objective_Header", strListObjectivesOfTheLevel);
        }
        else if (GameManager.Instance.CurrentMapLevel == MapLevels.Level06)
        {
            // The four branches differ only in the third line. Both found gives Map06Objective_06,
            // Meregan only gives _04, Eldrich only gives _05, and neither gives _03. Each check
            // walks every hotspot.
            if (HasMereganBeenFoundMap06() && HasEldrichBeenFoundMap06())
            {
                int prisonCount = GameManager.Instance.NumberOfPrisonsOwnedOnMap06();
                int universityCount = GameManager.Instance.NumberOfUniversitySectorsOwnedOnMap06();
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_01", prisonCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_02", universityCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_06"));
                ObjectiveScreenStringBuilder("Map06Objective_Header", strListObjectivesOfTheLevel);
            }
            else if (HasMereganBeenFoundMap06() && !HasEldrichBeenFoundMap06())
            {
                int prisonCount = GameManager.Instance.NumberOfPrisonsOwnedOnMap06();
                int universityCount = GameManager.Instance.NumberOfUniversitySectorsOwnedOnMap06();
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_01", prisonCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_02", universityCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_04"));
                ObjectiveScreenStringBuilder("Map06Objective_Header", strListObjectivesOfTheLevel);
            }
            else if (!HasMereganBeenFoundMap06() && HasEldrichBeenFoundMap06())
            {
                int prisonCount = GameManager.Instance.NumberOfPrisonsOwnedOnMap06();
                int universityCount = GameManager.Instance.NumberOfUniversitySectorsOwnedOnMap06();
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_01", prisonCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_02", universityCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_05"));
                ObjectiveScreenStringBuilder("Map06Objective_Header", strListObjectivesOfTheLevel);
            }
            else
            {
                int prisonCount = GameManager.Instance.NumberOfPrisonsOwnedOnMap06();
                int universityCount = GameManager.Instance.NumberOfUniversitySectorsOwnedOnMap06();
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_01", prisonCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_02", universityCount));
                strListObjectivesOfTheLevel.Add(Text.Get("Map06Objective_03"));
                ObjectiveScreenStringBuilder("Map06Objective_Header", strListObjectivesOfTheLevel);
            }
        }
        else if (GameManager.Instance.CurrentMapLevel == MapLevels.Level07)
        {
            int count = GameManager.Instance.NumberOfPrisonSectorsOwnedOnMap07();
            strListObjectivesOfTheLevel.Add(Text.Get("Map07Objective_01", count));
            strListObjectivesOfTheLevel.Add(Text.Get("Map07Objective_02"));
            ObjectiveScreenStringBuilder("Map07Objective_Header", strListObjectivesOfTheLevel);
        }

        // Clear the objective list
        strListObjectivesOfTheLevel.Clear();
    }

    /// <summary>
    /// Closes the popup context box if it is open.
    /// </summary>
    private static void ClosePopupScreenIfOpen()
    {
        // The dialog lives on the HUD root and is null when none is open.
        RoomActionsDialog dlg = HUDGeneral.RootGameObject.GetComponent<RoomActionsDialog>();
        if (dlg != null)
        {
            dlg.CloseRoomActionsDialog();
        }
    }

    /// <summary>
    /// Determines if character lists are currently opened
    /// </summary>
    /// <returns><c>true</c> if this instance is character list opened; otherwise, <c>false</c>.</returns>
    private static bool IsCharacterListOpened()
    {
        RoomActionsDialog dlg = HUDGeneral.RootGameObject.GetComponent<RoomActionsDialog>();
        if (dlg != null)
        {
            return dlg.GetRootDialog() is RoomActionsDialog_CharList;
        }
        return false;
    }

    /// <summary>
    /// Displays the character list popup.
    /// </summary>
    private static void ShowCharacterListPopup()
    {
        // Create a room action dialog from the HUD General object, which will create a character list action from
        // it's parent.
        RoomActionsDialog charListDlg = HUDGeneral.RootGameObject.AddComponent<RoomActionsDialog>();
        charListDlg.OpenCharactersList();
    }

    /// <summary>
    /// Returns whether or not the currently visible popup is an 'items list'
    /// </summary>
    private static bool IsItemsListOpened()
    {
        return NGUIHUDDashboard.Instance.IsItemsListOpened();
    }

    /// <summary>
    /// Shows the items list popup and populates the item grid with our unequipped items.
    /// </summary>
    private void ShowItemsListPopup()
    {
        // Show the panel
        NGUIHUDDashboard.Instance.OpenItemsList();
        UnityEngine.Vector2 widgetSize = NGUIHUDDashboard.Instance.WidgetSize;
        // The grid is emptied first, so widgets from an earlier opening do not stay.
        CharacterScreenScript.ClearItemsGrid(NGUIHUDDashboard.Instance.ItemGrid);
        
        // Get a copy of the unequipped items list
        System.Collections.Generic.List<ItemStateInternal> unequippedItems = new System.Collections.Generic.List<ItemStateInternal>(GameManager.Instance.GetUnequippedItems());

        CharacterScreenScript.PopulateItemsPanel(NGUIHUDDashboard.Instance.ItemGrid, unequippedItems, (ItemStateInternal item, UIWidget w) => {
            // Each item widget gets its own tooltip button.
            CharacterScreenSkillButton button = w.gameObject.AddComponent<CharacterScreenSkillButton>();
            button.TooltipText = CharacterScreenScript.BuildItemTooltipText(item.ItemLogic);
        }, widgetSize);
    }

    /// <summary>
    /// Creates a new character screen popup UI.
    /// </summary>
    /// <param name="character">Character to show statistics for.</param>
    public static void ShowCharacterScreen(ICharacterState character)
    {
        // Create a room action dialog from the HUD General object, which will create a character list action from
        // it's parent.
        RoomActionsDialog dlg = HUDGeneral.RootGameObject.AddComponent<RoomActionsDialog>();
        dlg.OpenCharacterScreen(character);
    }

    public static void CloseCharacterScreen()
    {
        // Expects the character screen's dialog to be on the HUD root when called.
        RoomActionsDialog dlg = HUDGeneral.RootGameObject.GetComponent<RoomActionsDialog>();
        dlg.BackOneLevel();
    }
}
