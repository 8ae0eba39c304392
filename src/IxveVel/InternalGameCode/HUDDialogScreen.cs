/*
 * Holds the single shared instance of a full-screen base screen, bound to the dialog screen game
 * object stored on HUDGeneral.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class HUDDialogScreen : NGUIFullScreenBase
    {
        private static HUDDialogScreen _instance = new HUDDialogScreen();
        public static HUDDialogScreen Instance
        {
            get { return _instance; }
        }
        private HUDDialogScreen()
        {
        }

        protected override GameObject MyGameObject
        {
            get { return HUDGeneral.DialogScreenGameObject; }
        }
    }
}
