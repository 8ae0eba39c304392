using IxveVel.Public;
using UnityEngine;
using System.Collections.Generic;

#if SC_DEBUG

namespace IxveVel.InternalGameCode
{
    public class HUDDebugMenu : HUDDialogBase
    {
        protected override bool IsShown()
        {
            return true;
        }

        protected override bool AutoCloseWhenNotShown()
        {
            return true;
        }

        protected override void OnClose()
        {
            Destroy(this);
        }

        protected override List<IHotspotState> ZoomToRoom()
        {
            return null;
        }

        public override Rect WindowOuterRect
        {
            get
            {
                return HUDGeneral.CreateScreenRect(0.0f, 0.0f, 1.0f, 1.0f, 0.0f);
            }
        }

        protected override UntranslatedText ContinueButtonCaption
        {
            get { return Text.Get("DoneButtonCaption"); }
        }

        protected override bool CloseDialogOnEnterOrSpaceKey
        {
            get { return false; }
        }

        private void ShowFloorStateDebugOption(DebugCommands.ShowFloorState state)
        {
            GUI.enabled = (DebugCommands.ShowFloorLevel != state);
            if (GUILayout.Button(string.Format("ShowFloorLevel = {0}", state.ToString())))
            {
                DebugCommands.ShowFloorLevel = state;
            }
            GUI.enabled = true;
        }

        public override void OnGUI()
        {
            base.OnGUI();

            GUILayout.BeginArea(HUDGeneral.CreateScreenRect(0.25f, 0.25f, 0.5f, 0.75f, 0.0f));
            GUILayout.BeginVertical();

            ShowFloorStateDebugOption(DebugCommands.ShowFloorState.Normal);
            ShowFloorStateDebugOption(DebugCommands.ShowFloorState.RemoveClouds);

            DebugCommands.CheatInputsEnabled = GUILayout.Toggle(DebugCommands.CheatInputsEnabled, "Enable Cheats");

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
#endif
