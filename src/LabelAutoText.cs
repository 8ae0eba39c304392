using System;
using IxveVel.InternalGameCode;
using UnityEngine;
using IxveVel.Public;

/// <summary>
/// Labels will be assigned these scripts (via the inspector) if they need to have their text dynamically managed.
/// e.g. 'current food', 'current leadership' etc
/// 
/// Methods were originally in labels, but since there are so many labels (and they're in the dashboard, whihc is
/// loaded for every room) I didn't want to bloat them with methods.
/// </summary>
public class LabelAutoText : MonoBehaviour
{
    /// <summary>
    /// Each value must be handled by one of the two switches in GetTextForLabel, or that method
    /// throws every frame.
    /// </summary>
    public LabelAutoTextType Type;              // Designates what type of auto-text will be managed by this label (set via inspector)

    // Cached components
    private UILabel _label;

    /// <summary>
    /// Update reads _label every frame, so this object needs a UILabel before Start runs.
    /// </summary>
    private void Start()
    {
        // Cache local variables
        _label = GetComponent<UILabel>();
        DebugUtils.Assert(_label != null,
                          "Could not find UILabel associated with LabelAutoText!");
    }

    /// <summary>
    /// Call every frame to determine if we should be updating our text.
    /// </summary>
    private void Update()
    {
        // The text is rebuilt and reassigned every frame, even for the fixed transition strings.
        _label.text = GetTextForLabel();
    }

    /// <summary>
    /// Returns the appropriate text for this label based on its LabelAutoTextType.  Some text may be obtained
    /// statically (e.g. character screen header) while some may need to be updated every frame (e.g. number of food).
    /// </summary>
    /// <returns></returns>
    private string GetTextForLabel()
    {
        // Make sure GameManager created already
        if (!GameManager.IsInstantiated)
        {
            // All labels stay blank until the GameManager exists, including the transition labels.
            return string.Empty;
        }

        // Methods pertaining to the Transition Map
        switch (Type)
        {
            // Transition texts are checked before the GameStarted gate below, so they show before
            // a game has started.
            case LabelAutoTextType.Transition_Map0_to_1:
                return Text.Get("Transition_Map0_to_1").Translate();

            case LabelAutoTextType.Transition_Map1_to_2:
                return Text.Get("Transition_Map1_to_2").Translate();

            case LabelAutoTextType.Transition_Map2_to_3:
                return Text.Get("Transition_Map2_to_3").Translate();

            case LabelAutoTextType.Transition_Map3_to_4:
                return Text.Get("Transition_Map3_to_4").Translate();

            case LabelAutoTextType.Transition_Map4_to_5:
                return Text.Get("Transition_Map4_to_5").Translate();

            case LabelAutoTextType.Transition_Map5_to_6:
                return Text.Get("Transition_Map5_to_6").Translate();

            case LabelAutoTextType.Transition_Map6_to_7:
                return Text.Get("Transition_Map6_to_7").Translate();
        }

        // No need to update strings until game is really started
        if (!GameManager.Instance.GameStarted)
        {
            // All other label types stay blank until the game has started, since they read live
            // game state.
            return string.Empty;
        }

        // Based on the auto text type return a created string as necessary
        switch (Type)
        {
            case LabelAutoTextType.EndOfTurnCaption:
                {
                    return Text.Get("EndOfTurnButton", GameManager.Instance.CurrentTurn).Translate();
                }
            // Food and scraps stay blank while the tutorial hides the full stats bar; leadership
            // is always shown.
            case LabelAutoTextType.CurrentFood:
                if (!TutorialManager.ShowFullStatsBar)
                {
                    return string.Empty;
                }
                return FormatStatWithColor(GameManager.Instance.CurrentFoodDisplay, GameManager.Instance.FoodOutcome);
            case LabelAutoTextType.CurrentLeadership:
                return FormatStatWithColor(GameManager.Instance.CurrentLeadershipDisplay, GameManager.Instance.LeadershipGenerated);
            case LabelAutoTextType.CurrentScraps:
                if (!TutorialManager.ShowFullStatsBar)
                {
                    return string.Empty;
                }                
                return FormatStatWithColor(GameManager.Instance.CurrentScrapsDisplay, GameManager.Instance.ScrapsGenerated);
            case LabelAutoTextType.HUDCombat:
                return TokenSelector.GetHUDCharacterSelectionCombatText();
            case LabelAutoTextType.HUDLeadership:
                return TokenSelector.GetHUDCharacterSelectionLeadershipText();
            case LabelAutoTextType.HUDMechanic:
                return TokenSelector.GetHUDCharacterSelectionMechanicText();
            case LabelAutoTextType.HUDAcademic:
                return TokenSelector.GetHUDCharacterSelectionAcademicText();

            default:
                throw new Exception("Unhandled LabelAutoTextType!");
        }
    }

    /// <summary>
    /// Return reference to our character token selector
    /// </summary>
    private CharacterTokenSelector TokenSelector
    {
        // Looked up on every access, so the HUD root must carry a CharacterTokenSelector whenever
        // a HUD label updates.
        get { return HUDGeneral.RootGameObject.GetComponent<CharacterTokenSelector>(); }
    }

    /// <summary>
    /// This function returns a formatted string with color based on whether we produce or lose stats and also has
    /// different colors for positive/negative values
    /// </summary>
    /// <param name="currentValue">Current value (either food or leadership)</param>
    /// <param name="modifier">The amount gained or lost this frame</param>
    /// <returns>Formatted string w/ colors</returns>
    private string FormatStatWithColor(int currentValue, int modifier)
    {
        // For example, 12 and 3 give "12/[00FF00]+3[-]", 12 and -2 give "12/[FF0000]-2[-]", and 12
        // and 0 give "12/[FFFF00]+0[-]". Zero takes the first format section, so it also gets a
        // plus sign. The bracketed hex code colors only the modifier, and [-] ends that color.
        string hexColor;
        if(modifier > 0)
        {
            hexColor = "00FF00";  // Positive (+) is green
        }
        else if(modifier < 0)
        {
            hexColor = "FF0000"; // Negative (-) is red
        }
        else
        {
            hexColor = "FFFF00"; // No change (0) is yellow
        }

        // use the format modifier {0:+0;-0} - specifies to always show a +/- sign w/ the 0 (need this to add sign
        // in both positive and neutral cases)
        return string.Format("{0}/[{1}]{2:+0;-0}[-]", currentValue, hexColor, modifier);
    }
}
