/*
 * Singleton wrapper around the recruit screen object. SetupUI gives the tavern to its
 * RecruitScreenScript, and opening marks a modal window before activation.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class NGUIRecruitScreen : NGUIFullScreenBase
    {
        private NGUIRecruitScreen() { }

        private static NGUIRecruitScreen _instance = new NGUIRecruitScreen();
        public static NGUIRecruitScreen Instance { get { return _instance; } }

        protected override GameObject MyGameObject { get { return HUDGeneral.RecruitScreenGameObject; } }

        public override void OpenUI()
        {
            HUDGeneral.OpenModalWindow("NGUIRecruitScreen::OpenUI");
            base.OpenUI();
        }

        public override void CloseUI()
        {
            // While the game is loading, closing does nothing at all: the script is not told, the
            // object stays active and the modal window stays open.
            if (!GameManager.Instance.IsLoading )
            {
                RecruitScreenScript script = MyGameObject.GetComponent<RecruitScreenScript>();
                script.OnClose();
                base.CloseUI();

                HUDGeneral.CloseModalWindow("NGUIRecruitScreen::CloseUI");
            }
        }

        public void SetupUI(Tavern tavern)
        {
            RecruitScreenScript script = MyGameObject.GetComponent<RecruitScreenScript>();
            script.OnOpen(tavern);
        }
    }
}
