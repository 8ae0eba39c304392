/*
 * Singleton wrapper that binds the transition screen object from HUDGeneral to the shared open,
 * close and lookup logic of the base class.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class NGUITransitionScreen : NGUIFullScreenBase
    {
        private NGUITransitionScreen() { }

        private static NGUITransitionScreen _instance = new NGUITransitionScreen();
        public static NGUITransitionScreen Instance { get { return _instance; } }

        protected override GameObject MyGameObject { get { return HUDGeneral.TransitionScreenGameObject; } }
    }
}
