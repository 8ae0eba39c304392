/*
 * Shows the game's current story dialog as either a cinematic dialog or a report screen, and turns
 * the player's choices into dialog actions. Each Update calls GetDialog, which asks GameManager
 * for the current story dialog. TryInitDialog then spots a changed dialog by reference, closes the
 * old one and sanitizes, lays out and opens the new one. Option buttons are drawn with
 * immediate-mode GUI in OnGUI_DrawButtons, while text and images go into labels and sprites found
 * under HUDDialogScreen or HUDReportScreen. Button clicks, Enter and Escape all end in
 * PerformDialogAction.
 */
using System;
using System.Collections.Generic;
using IxveVel.InternalGameCode.Utils;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class HUDStoryDialog : HUDDialogBase
    {
        /// <summary>
        /// Type of the dialog currently set up. OnDialogClose uses it to pick which screen to
        /// close, and it returns to Unknown after each close. While it is Report, no option buttons
        /// are drawn.
        /// </summary>
        DialogScreen.DialogType _dialogCurrentlyUpdatingType = DialogScreen.DialogType.Unknown;
        /// <summary>
        /// Last dialog handed to TryInitDialog; a different reference coming from GameManager means
        /// the dialog changed.
        /// </summary>
        DialogScreen _dialogCurrentlyUpdating = null;
        /// <summary>
        /// Shared by all instances and built lazily by DialogButton.
        /// </summary>
        static GUIStyle _dialogButton = null;

        /// <summary>
        /// Label that currently holds dialog text, paired with the dialog whose text it holds.
        /// SetText uses the pair to avoid rewriting the same dialog every frame, and ClearText
        /// empties the label and resets both.
        /// </summary>
        private UILabel _labelWithText = null;
        private DialogScreen _dialogOnLabel = null;
        public HUDStoryDialog() { }

        /// <summary>
        /// Visible only while a game is running and GameManager has a story dialog.
        /// </summary>
        protected override bool IsShown()
        {
            if (GameManager.Instance.GameStarted)
            {
                return GameManager.Instance.GetStoryDialog() != null;
            }

            return false;
        }

        protected override List<IHotspotState> ZoomToRoom()
        {
            return null;
        }

        public override Rect WindowOuterRect
        {
            get { return HUDGeneral.CreateScreenRect(0.0f, 0.8f, 1.0f, 0.2f, HUDGeneral.DefaultPaddingPercent / 2); }
        }

        public override bool ShowCloseButton { get { return false; } }

        protected override void OnGUI_DrawContent()
        {
        }

        /// <summary>
        /// Runs the chosen option's action, then the dialog's SpecialEndAction, then asks
        /// GameManager to close the story dialog. GetDialog is called after the action runs, so it
        /// may already return a new dialog and set it up through TryInitDialog. A null action, as
        /// with the Continue option added by SanitizeDialogActions, only closes the dialog.
        /// </summary>
        private void PerformDialogAction(DialogActionHandler action)
        {
            // Do action
            if (action != null)
            {
                action();
            }
            // Special close action
            if (GetDialog().SpecialEndAction != null)
            {
                GetDialog().SpecialEndAction();
            }
            GameManager.Instance.CloseStoryDialog();

            // Special case - we just reached the end of a battle
            bool isEndOfGame = GameManager.Instance.GetStoryDialog() == null;
            // The popup also closes while the victory or defeat screen is showing, unless the next
            // dialog is a death screen. isEndOfGame is tested first, so GetStoryDialog is only
            // dereferenced when a dialog exists.
            bool shouldCloseStoryDialog = isEndOfGame ||
                                          (NGUIVictoryScreen.Instance.IsVictoriousOrDefeated &&
                                           !GameManager.Instance.GetStoryDialog().IsDeathScreen);

            if (shouldCloseStoryDialog)
            {
                ClosePopup();
            }
        }

        protected override void EnterKeyAction()
        {
            // Enter runs the option marked IsDefault; if none is marked the action is null and the
            // dialog only closes.
            PerformDialogAction(GetDefaultAction(GetDialog()));
        }

        /// <summary>
        /// GUI.skin is only usable during OnGUI, so the style is built on first access from
        /// OnGUI_DrawButtons and then kept in the static field.
        /// </summary>
        private static GUIStyle DialogButton
        {
            get
            {
                if (_dialogButton == null)
                {
                    _dialogButton = new GUIStyle(GUI.skin.button);

                    // Make invisible buttons
                    Texture2D empty = Resources.Load<Texture2D>("TransparentBackground");
                    UISet.SkinButton(_dialogButton, empty, // normal
                                     empty, // hover
                                     0xBBBBBB,
                                     0xFFFFFF,
                                     Vector2.zero, // offset
                                     null,
                                     22);

                    _dialogButton.fontStyle = FontStyle.Bold;
                }
                return _dialogButton;
            }
        }

        /// <summary>
        /// Draws one button per option in a horizontal row; FlexibleSpace above the row pushes it
        /// to the bottom of the area.
        /// </summary>
        protected override void OnGUI_DrawButtons()
        {
            if (_dialogCurrentlyUpdatingType == DialogScreen.DialogType.Report)
            {
                return; // "Close" button for reports is handled within the report screen images.
            }

            DialogScreen dialog = GetDialog();
            if (dialog == null) // We can get here after entering a battle
                return;

            // Insets the outer window by 30 pixels on each side and trims 20 off the bottom. For
            // example, an outer rect 1000 wide and 200 high gives an area 940 wide and 180 high,
            // starting 30 pixels further right.
            Rect r = WindowOuterRect;

            r.height -= 20;
            r.x += 30;
            r.width -= 60;

            GUILayout.BeginArea(r);
            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();

			DebugUtils.Assert(dialog != null, "Null dialog!");
            DebugUtils.Assert(dialog.Options != null, "Dialog without options!");
			for(int i = 0; i < dialog.Options.Length; i++)
			{
				// Captions are translated again on every GUI pass, and a click runs that option's
				// action at once.
				if(GUILayout.Button(dialog.Options[i].Caption.Translate(),
				                    DialogButton))
				{
					PerformDialogAction(dialog.Options[i].Action);
				}
			}
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        /// <summary>
        /// Called each Update. GetKeyDown is true only on the frame Escape goes down, so holding
        /// the key skims once.
        /// </summary>
        private void ProcessEscKey()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SkimThroughDialogsWithSingleChoices();
            }
        }

        /// <summary>
        /// Will move the dialog as far as possible until it finds the next dialog that has more than one option. 
        /// </summary>
        private void SkimThroughDialogsWithSingleChoices()
        {
            // Does nothing unless a game is running with a story dialog. Otherwise it runs option
            // 0 of each one-option dialog in turn. The loop ends when _dialogCurrentlyUpdating,
            // refreshed by GetDialog through TryInitDialog, becomes null or has several options,
            // or when a new dialog sets ForceStop. Only dialogs followed by another dialog are
            // counted, so closing the last one adds nothing to the log.
            if (!IsShown())
                return;

            int dialogsSkippedCount = 0;

            while (_dialogCurrentlyUpdating != null && _dialogCurrentlyUpdating.Options.Length == 1)
            {
                PerformDialogAction(_dialogCurrentlyUpdating.Options[0].Action);
                var newDialog = GetDialog();
                if (newDialog != null)
                {
                    dialogsSkippedCount++;
                    if (newDialog.ForceStop)
                        break;
                }
            }
            if (dialogsSkippedCount > 0)
            {
                DebugUtils.LogInfo("Skipped {0} dialogs because of ESC key ...", dialogsSkippedCount);
            }
        }

        /// <summary>
        /// Returns the action of the option marked IsDefault. With several defaults a warning is
        /// logged and the last one wins; with none the result is null. SanitizeDialogActions leaves
        /// Options non-null and marks a lone option as default.
        /// </summary>
        private DialogActionHandler GetDefaultAction(DialogScreen dialog)
        {
            DialogActionHandler result = null;
            bool foundDefault = false;
            for(int i = 0; i < dialog.Options.Length; i++)
            {
                if (dialog.Options[i].IsDefault)
                {
                    DebugUtils.AssertWarning(!foundDefault, string.Format("Dialog '{0}' has more than 1 default option!",
                                                                          dialog.GetType().FullName));
                    result = dialog.Options[i].Action;
                    foundDefault = true;
                }
            }
            return result;
        }

        /// <summary>
        /// A dialog with no options gets one Continue option with no action, marked default. A lone
        /// option becomes the default so that Enter can pick it.
        /// </summary>
        private void SanitizeDialogActions(DialogScreen dialog)
        {
            // No options defined at all
            if (dialog.Options == null || dialog.Options.Length == 0)
            {
                dialog.Options = new DialogOption[]
                {
					new DialogOption()
					{
						Caption = ContinueButtonCaption,
						IsDefault = true,
					},
                };
            }

            // If only one option, then that is the default option
            if (dialog.Options.Length == 1)
            {
                dialog.Options[0].IsDefault = true;
            }
        }

        /// <summary>
        /// Reads GameManager's current story dialog and syncs the screens to it as a side effect;
        /// calling this is how the class notices dialog changes.
        /// </summary>
        private DialogScreen GetDialog()
        {
            DialogScreen newDialog = GameManager.Instance.GetStoryDialog();

            TryInitDialog(newDialog);
            return newDialog;
        }

        /// <summary>
        /// Left alignment is restored because SetText may have set Right or Center. Forgetting
        /// _dialogOnLabel forces the next SetText to write again.
        /// </summary>
        private void ClearText()
        {
            if (_labelWithText != null)
            {
                _labelWithText.text = string.Empty;
                _labelWithText.alignment = NGUIText.Alignment.Left;
            }
            _labelWithText = null;
            _dialogOnLabel = null;
        }

        /// <summary>
        /// Formats the translated text with the dialog's FormattingArguments, but only when the
        /// dialog differs from the one already on the label.
        /// </summary>
        private void SetText(UILabel label, DialogScreen dialog, NGUIText.Alignment alignment)
        {
            if (_dialogOnLabel != dialog)
            {
				string formattedStoryText = Utils.TextFormatter.Format(dialog.Text.Translate(), dialog.FormattingArguments);
                label.text = formattedStoryText;
                label.alignment = alignment;
                _labelWithText = label;
                _dialogOnLabel = dialog;
            }
        }

        /// <summary>
        /// Sets both character portraits, tinting grayed ones gray. Writes the dialog text into the
        /// left label and blanks the right label, the choice labels and the next-button label.
        /// </summary>
        private void SetupCinematicDialog(DialogScreen dialog)
        {
            // Character images
            UI2DSprite leftCharacter = HUDDialogScreen.Instance.GetObject("Panel/LeftCharacter").GetComponent<UI2DSprite>();
            leftCharacter.sprite2D = TextureToSprite(dialog.LeftImage.Texture);
            leftCharacter.color = dialog.LeftImage.GrayedOut ? Color.gray : Color.white;

            UI2DSprite rightCharacter = HUDDialogScreen.Instance.GetObject("Panel/RightCharacter").GetComponent<UI2DSprite>();
            rightCharacter.sprite2D = TextureToSprite(dialog.RightImage.Texture);
            rightCharacter.color = dialog.RightImage.GrayedOut ? Color.gray : Color.white;

            // Text
            bool isLeftCharacterTalking = dialog.LeftImage.GrayedOut && !dialog.RightImage.GrayedOut;

            UILabel leftLabel = HUDDialogScreen.Instance.GetObject("Panel/TextCharacterLeft").GetComponent<UILabel>();
            UILabel rightLabel = HUDDialogScreen.Instance.GetObject("Panel/TextCharacterRight").GetComponent<UILabel>();
            rightLabel.text = string.Empty;
            SetText(leftLabel, dialog, isLeftCharacterTalking ? NGUIText.Alignment.Right : NGUIText.Alignment.Left);

            UILabel firstChoiceLabel = HUDDialogScreen.Instance.GetObject("Panel/FirstChoice").GetComponent<UILabel>();
			firstChoiceLabel.text = string.Empty;

            UILabel secondChoiceLabel = HUDDialogScreen.Instance.GetObject("Panel/SecondChoice").GetComponent<UILabel>();
            secondChoiceLabel.text = string.Empty;

            UILabel nextButtonLabel = HUDDialogScreen.Instance.GetObject("Panel/NextButton").GetComponent<UILabel>();
			nextButtonLabel.text = string.Empty;
        }

        /// <summary>
        /// Fills the report text, centred, and the report image. Then shows one of three
        /// backgrounds in priority order: the death box, then the very-bad-news background, then
        /// the normal background.
        /// </summary>
        private void SetupReportScreen(DialogScreen dialog)
        {
            // Text
            UILabel reportText = HUDReportScreen.Instance.GetObject("ReportScreen/ReportText").GetComponent<UILabel>();
            SetText(reportText, dialog, NGUIText.Alignment.Center);

            // Report images
            UI2DSprite alertToken = HUDReportScreen.Instance.GetObject("ReportScreen/TOPToken").GetComponent<UI2DSprite>();
            alertToken.sprite2D = TextureToSprite(dialog.ReportImage.Texture);

            GameObject BGGO = HUDReportScreen.Instance.GetObject("ReportScreen/BG");
            GameObject BGDeusExMachinaGO = HUDReportScreen.Instance.GetObject("ReportScreen/BGDeusExEvents");
            GameObject deathBoxGO = HUDReportScreen.Instance.GetObject("ReportScreen/DeathBox");
            GameObject skillGO = HUDReportScreen.Instance.GetObject("ReportScreen/Skill");

            if (dialog.IsDeathScreen)
            {
                BGGO.SetActive(false);
                BGDeusExMachinaGO.SetActive(false);
                deathBoxGO.SetActive(true);
            }
            else if (dialog.IsVeryBadNews)
            {
                BGGO.SetActive(false);
                BGDeusExMachinaGO.SetActive(true);
                deathBoxGO.SetActive(false);
            }
            else
            {
                BGGO.SetActive(true);
                BGDeusExMachinaGO.SetActive(false);
                deathBoxGO.SetActive(false);

                // We don't put this thing inside the "IconGainSkillToken" object, 
                // because that would affect the visualization for NewCharacter and LevelUp screens
                // when they show the unlocking skill icon next to the hero and you got both the skill icon and 
                // the skill screen icon on the right side of the screen.
                if (dialog.IsNewSkillUnlocked)
                {
                    // The skill texture is set only for normal reports; CloseReportScreen clears
                    // it again afterwards.
                    UITexture skillToken = skillGO.GetComponent<UITexture>();
                    skillToken.mainTexture = dialog.tokenSkillTexture;
                }
            }
        }

        /// <summary>
        /// Order matters here: options are sanitized before SpecialStartAction runs and before the
        /// screen is laid out. The screen is opened only if it is not already open, because
        /// consecutive dialogs of the same type keep it open. A type other than Report or Cinematic
        /// throws.
        /// </summary>
        private void OnDialogOpen(DialogScreen dialog)
        {
            SanitizeDialogActions(dialog);

            if (dialog.SpecialStartAction != null)
            {
                dialog.SpecialStartAction();
            }

            _dialogCurrentlyUpdatingType = dialog.GetDialogType();
            switch (_dialogCurrentlyUpdatingType)
            {
                case DialogScreen.DialogType.Report:
                    SetupReportScreen(dialog);
                    if (!HUDReportScreen.Instance.IsUIOpened)
                        HUDReportScreen.Instance.OpenUI();
                    break;
                case DialogScreen.DialogType.Cinematic:
                    SetupCinematicDialog(dialog);
                    if (!HUDDialogScreen.Instance.IsUIOpened)
                        HUDDialogScreen.Instance.OpenUI();
                    break;
                default:
                    throw new Exception("Unhandled dialog type!");
            }
        }

        /// <summary>
        /// Empties the dialog text and closes the screen only when asked. It then resets the type
        /// to Unknown so that no stale type is read later.
        /// </summary>
        private void OnDialogClose(bool closeUI)
        {
            DebugUtils.Assert(_dialogCurrentlyUpdating != null, "Calling 'OnDialogClose' with no dialog!");
            ClearText();

            if (closeUI)
            {
                switch (_dialogCurrentlyUpdatingType)
                {
                    case DialogScreen.DialogType.Cinematic:
                        HUDDialogScreen.Instance.CloseUI();
                        break;
                    case DialogScreen.DialogType.Report:
                        HUDReportScreen.Instance.CloseUI();
                        break;
                    default:
                        throw new Exception("Unhandled DialogType!");
                }
            }

            _dialogCurrentlyUpdatingType = DialogScreen.DialogType.Unknown;
        }

        /// <summary>
        /// When the dialog reference changed, the old screen is closed only if no dialog follows or
        /// the new one has another type. A run of Cinematic dialogs therefore keeps HUDDialogScreen
        /// open while its contents are replaced. The field is updated last, after OnDialogClose has
        /// read the old state.
        /// </summary>
        private void TryInitDialog(DialogScreen newDialog)
        {
            if (newDialog != _dialogCurrentlyUpdating)
            {
                if (_dialogCurrentlyUpdating != null)
                {
                    bool closeUI = newDialog == null ||
                                   _dialogCurrentlyUpdatingType != newDialog.GetDialogType();
                    OnDialogClose(closeUI);
                }
                if (newDialog != null)
                {
                    OnDialogOpen(newDialog);
                }
            }
            _dialogCurrentlyUpdating = newDialog;
        }

        /// <summary>
        /// GetDialog runs first so the screens already match the current dialog when base.Update
        /// and the Escape check run. The profile timer covers those three steps only.
        /// </summary>
        public override void Update()
        {
            using (new StaticProfileTimer("HUDStoryDialog_Update"))
            {
                GetDialog();
                base.Update();
                ProcessEscKey();
            }
            CharacterScreenScript.DisplayTooltipOnButton();
        }

        protected override void OnClose()
        {
        }

        public override Rect WindowInnerRect
        {
            get
            {
                // The outer rect inset by 50 pixels horizontally and 20 vertically; for example, a
                // 1000 by 200 outer rect gives 900 by 160.
                Rect r = WindowOuterRect;
                return new Rect(r.x + 50, r.y + 20, r.width - 100, r.height - 40);
            }
        }

        /// <summary>
        /// Runs the current dialog's default option through the HUDStoryDialog component on
        /// HUDGeneral.RootGameObject, then clears the report's skill texture.
        /// </summary>
        public static void CloseReportScreen()
        {
            GameObject GOStoryDialog = HUDGeneral.RootGameObject;
            HUDStoryDialog storyDialogScript = GOStoryDialog.GetComponent<HUDStoryDialog>();
            storyDialogScript.EnterKeyAction();

            // Reset the skill icon so we don't have any visual problems when the player has more than one report one after the other
            UITexture skill = HUDReportScreen.Instance.GetObject("ReportScreen/Skill").GetComponent<UITexture>();
            skill.mainTexture = null;
        }

    }
}
