/*
 * A click handler that closes the story report screen.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class ReportScreenCloseButton : MonoBehaviour
{
    private void OnClick()
    {
        IxveVel.InternalGameCode.HUDStoryDialog.CloseReportScreen();
    }
}
