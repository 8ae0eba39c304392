/*
 * Singleton wrapper around the character screen object that forwards opening and closing to its
 * CharacterScreenScript component.
 */
using IxveVel.InternalGameCode.Utils;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class NGUICharacterScreen : NGUIFullScreenBase
    {
        private NGUICharacterScreen() { }

        private static NGUICharacterScreen _instance = new NGUICharacterScreen();
        public static NGUICharacterScreen Instance { get { return _instance; } }

        protected override GameObject MyGameObject { get { return HUDGeneral.CharacterScreenGameObject; } }

        /// <summary>
        /// Hands the character to the script's OnOpen; it does not activate the object, so OpenUI
        /// is a separate call.
        /// </summary>
        public void SetupUI(CharacterStateInternal character)
        {
            CharacterScreenScript myScript = MyGameObject.GetComponent<CharacterScreenScript>();
            myScript.OnOpen(character);
        }

        public override void CloseUI()
        {
            CharacterScreenScript myScript = MyGameObject.GetComponent<CharacterScreenScript>();
            myScript.OnClose();

            // call this at the end because we need to know the old opened status when calling OnClose()
            base.CloseUI();
        }
    }
}
