/*
 * Singleton wrapper around the crafting screen object; its WorkshopScreenScript component does the
 * work. SetupUI passes the script a workshop, and AcceptItemSwitch forwards to it. OpenUI and
 * CloseUI bracket the screen with a modal window open and close.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class NGUICraftingScreen : NGUIFullScreenBase
    {
        private NGUICraftingScreen() { }

        private static NGUICraftingScreen _instance = new NGUICraftingScreen();
        public static NGUICraftingScreen Instance { get { return _instance; } }

        protected override GameObject MyGameObject { get { return HUDGeneral.CraftingScreenGameObject; } }

        /// <summary>
        /// Looked up by path on each access, not cached.
        /// </summary>
        public GameObject ModalPanel { get { return MyGameObject.transform.FindChild("ClipPanel/Panel/").gameObject; } }

        public override void OpenUI()
        {
            HUDGeneral.OpenModalWindow("NGUICraftingScreen::OpenUI");
            base.OpenUI();
        }

        public override void CloseUI()
        {
            WorkshopScreenScript myScript = MyGameObject.GetComponent<WorkshopScreenScript>();
            myScript.OnClose();

            // call this at the end because we need to know the old opened status when calling OnClose()
            base.CloseUI();
            // Closed after the base deactivation, pairing the OpenModalWindow call in OpenUI.
            HUDGeneral.CloseModalWindow("NGUICraftingScreen::CloseUI");
        }

        public void SetupUI(Workshop workshop)
        {
            WorkshopScreenScript myScript = MyGameObject.GetComponent<WorkshopScreenScript>();
            myScript.OnOpen(workshop);
        }

        public void AcceptItemSwitch()
        {
            WorkshopScreenScript myScript = MyGameObject.GetComponent<WorkshopScreenScript>();
            myScript.AcceptItemSwitch();
        }
    }
}
