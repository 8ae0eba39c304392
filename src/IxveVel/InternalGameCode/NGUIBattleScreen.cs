/*
 * Singleton wrapper that gives the battle screen object from HUDGeneral the shared open, close and
 * lookup logic; ResetAnim restarts the tweeners of any given object.
 */
using IxveVel.InternalGameCode.Utils;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class NGUIBattleScreen : NGUIFullScreenBase
    {
        private NGUIBattleScreen() { }

        private static NGUIBattleScreen _instance = new NGUIBattleScreen();
        public static NGUIBattleScreen Instance { get { return _instance; } }

        protected override GameObject MyGameObject { get { return HUDGeneral.BattleScreenGameObject; } }

        public void ResetAnim(GameObject go)
        {
            AnimUtils.ResetTweeners(go);
        }
    }
}
