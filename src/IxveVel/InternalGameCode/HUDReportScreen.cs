/*
 * Holds the single shared instance of a full-screen base screen, bound to the report screen game
 * object stored on HUDGeneral.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class HUDReportScreen : NGUIFullScreenBase
    {
        private static HUDReportScreen _instance = new HUDReportScreen();
        public static HUDReportScreen Instance
        {
            get { return _instance; }
        }
        private HUDReportScreen()
        {
        }

        protected override GameObject MyGameObject
        {
            get { return HUDGeneral.ReportScreenGameObject; }
        }
    }
}
