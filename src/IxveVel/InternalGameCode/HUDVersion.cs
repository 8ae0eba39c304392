using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    /// <summary>
    /// Draws the version label through immediate-mode GUI every frame; depth 0 keeps it in front of
    /// other OnGUI layers.
    /// </summary>
    public class HUDVersion : MonoBehaviour
    {
        public HUDVersion() { }

        public void OnGUI()
        {
            if (DebugCommands.HideHUD) return;

            GUI.depth = 0;
            // The full label shows on the main menu unless credits are rolling; elsewhere only
            // cheat-enabled sessions see a dimmed version line.
            if (GameManager.Instance.ShouldShowMainMenuUI && !CreditsRoll.Opened)
            {
                GUILayout.Label(string.Format("Version: {0} - Copyright 2015 Northwind Games", Version.Get()));
            }
            else if (DebugCommands.CheatInputsEnabled)
            {
                using (new GUIColorScope(new Color(0.2f, 0.2f, 0.2f)))
                {
                    GUILayout.Label(string.Format("Version: {0}", Version.Get()));

                    if (GameManager.Instance.GameStarted)
                    {
                        GUILayout.Label(string.Format("Difficulty Level: {0}", GameManager.Instance.DifficultyLevel));
                    }
                }
            }
        }
    }

}
