/*
 * Shows a victory or defeat result from one screen object holding both children. Showing a result
 * first closes any open screen, then marks a modal window, pauses audio and stops the song. It
 * then plays the matching sound, switches the children and opens the screen. Showing the result
 * already on display does nothing. HUDStoryDialog reads IsVictoriousOrDefeated to decide whether
 * to close its popup.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class NGUIVictoryScreen : NGUIFullScreenBase
    {
        // If the window is opened and this is:
        // false it is a defeat window
        // true it is a victory window
        // For all other cases, it will be not really defined as it will not
        // be used.
        private bool _isVictoryActive = false;

        private NGUIVictoryScreen() { }

        private static NGUIVictoryScreen _instance = new NGUIVictoryScreen();
        public static NGUIVictoryScreen Instance
        {
            get { return _instance; }
        }

        protected override GameObject MyGameObject
        {
            get { return HUDGeneral.VictoryScreenGameObject; }
        }

        private void SetObjectsActive(bool victory)
        {
            _isVictoryActive = victory;
            // Only the victory screen gets the continue button.
            MyGameObject.transform.Find("Victory_screen").gameObject.SetActive(victory);
            MyGameObject.transform.Find("Defeat_screen").gameObject.SetActive(!victory);
            MyGameObject.transform.Find("ContinueButton").gameObject.SetActive(victory);
        }

		public void ShowVictoryScreen()
		{
			if (IsVictorious)
				return;
			
			// Switching from a shown defeat to victory first closes the open screen, which also
			// releases its modal window, so each modal open is matched by one close.
			TryCloseVictoryScreen();
			HUDGeneral.OpenModalWindow("NGUIVictoryScreen::ShowVictoryScreen");

			StopAudioBeforeNextMap();

			GameManager.Instance.PlayOneShotSound(SoundsConfig.VictoryScreenSound());

			SetObjectsActive(true);

			OpenUI();
		}

        public void ShowDefeatScreen()
		{
			if (IsDefeated)
				return;
			
			TryCloseVictoryScreen();
			HUDGeneral.OpenModalWindow("NGUIVictoryScreen::ShowDefeatScreen");

			StopAudioBeforeNextMap();

			GameManager.Instance.PlayOneShotSound(SoundsConfig.DefeatScreenSound());

			SetObjectsActive(false);

			OpenUI();
        }

        public static void StopAudioBeforeNextMap()
        {
            GameManager.Instance.SetAudioPaused(true);
            GameManager.Instance.MusicManager.ForceStopCurrentSong();
        }

		public void TryCloseVictoryScreen()
		{
			if (!IsUIOpened)
				return;

			CloseUI();
		}

        public override void CloseUI()
        {
			// The modal window is released only while the screen is open, so a second call does
			// not close it twice. base.CloseUI still runs and warns if the screen was already
			// closed.
			if (IsUIOpened)
			{
            	HUDGeneral.CloseModalWindow("NGUIVictoryScreen::TryCloseVictoryScreen");
			}

			base.CloseUI();
        }

        public bool IsVictoriousOrDefeated
        {
            get
            {
                return IsVictorious || IsDefeated;
            }
        }

        /// <summary>
        /// Both result properties need the screen open, so the flag left over after closing is
        /// never read as a result.
        /// </summary>
        public bool IsVictorious
        {
            get
            {
				return IsUIOpened && _isVictoryActive;
            }
        }

        public bool IsDefeated
        {
            get
            {
				return IsUIOpened && (!_isVictoryActive);
            }
        }
    }
}
