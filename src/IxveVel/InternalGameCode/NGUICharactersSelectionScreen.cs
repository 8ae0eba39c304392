/*
 * Runs the character selection screen. Opening it marks a modal window and has
 * CharacterSelectionScreenScript set up the current map level. The arrow, select and portrait
 * handlers change which character the script shows or selects. Confirming unequips the lost
 * characters, hands the transferred ones to GameConfig for the next map and closes the screen.
 * Closing also starts the level and advances the turn phase.
 */
using IxveVel.Public;
using UnityEngine;
using System.Collections.Generic;

namespace IxveVel.InternalGameCode
{
    public class NGUICharactersSelectionScreen : NGUIFullScreenBase
    {
        public NGUICharactersSelectionScreen() { }
        private static NGUICharactersSelectionScreen _instance = new NGUICharactersSelectionScreen();
        public static NGUICharactersSelectionScreen Instance { get { return _instance; } }

        protected override GameObject MyGameObject { get { return HUDGeneral.CharacterSelectionScreenGameObject; } }

		public List<CharacterStateInternal> CharactersListAtTheEndOfTheMap = new List<CharacterStateInternal>();

        /// <summary>
        /// Assigned in OpenUI; the click handlers use it, so they rely on the screen having been
        /// opened first.
        /// </summary>
        public CharacterSelectionScreenScript script;
        CharacterSelectionScreenSelectButton _selectButton;

        /// <summary>
        /// Looked up by path on first access and cached afterwards.
        /// </summary>
        public CharacterSelectionScreenSelectButton selectButton
        {
            get { 
                if (_selectButton == null)
                {
                    _selectButton = MyGameObject.transform.Find("ClipPanel/CharacterScreenMenu/ButtonSelect").GetComponent<CharacterSelectionScreenSelectButton>();
                }
                return _selectButton;
            }
        }

        public void ConfirmSelection()
        {
			// Characters that are not carried over lose all their equipment before the transfer
			// list is passed on.
			List<CharacterStateInternal> remainingCharacters = script.GetLostCharactersList();
			foreach(CharacterStateInternal characterState in remainingCharacters)
			{
				characterState.UnequipAll();
			}

			GameConfig.TransferCharactersOnNextMap(script.GetTransferedCharactersList());

			CloseUI();
        }

		public override void CloseUI()
		{
			CharacterSelectionScreenScript myScript = MyGameObject.GetComponent<CharacterSelectionScreenScript>();
			myScript.OnClose();
			
            // Any close starts the level and advances the turn phase, whether it comes through
            // ConfirmSelection or a direct CloseUI call.
            GameManager.Instance.StartLevelAfterTransitionScreen();
            GameManager.Instance.AdvanceTurnPhase();
			// call this at the end because we need to know the old opened status when calling OnClose()
			base.CloseUI();
			// Releases the modal window opened in OpenUI.
			HUDGeneral.CloseModalWindow("NGUICharacterSelectionScreen::CloseUI");
		}

		public override void OpenUI()
		{
			HUDGeneral.OpenModalWindow("NGUICharacterSelectionScreen::OnOpen");

			script = MyGameObject.GetComponent<CharacterSelectionScreenScript>();
			script.SetupUI(GameState.Instance.CurrentMapLevel);

			base.OpenUI();
		}

        public void RightArrowClick()
        {
            script.ShowCharacter(script.GetNextCharacter());
        }

        public void onClickSelect(CharacterSelectionMode selectionMode)
        {
            script.SelectOrDismissDisplayedCharacter(selectionMode);
        }

        public void LeftArrowClick()
        {
            script.ShowCharacter(script.GetPreviousCharacter());
        }

        public void onClickCharacterPortrait(CharacterStateInternal shownPortraitCharacter)
        {
            script.ShowCharacter(shownPortraitCharacter);
        }
    }
}
