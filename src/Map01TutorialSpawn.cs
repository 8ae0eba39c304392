/*
 * Shows a swarm report when turn 15 starts; with no AlreadyPlayed check, it depends only on the
 * turn number.
 */
using IxveVel.Public;
using UnityEngine;

public class Map01TutorialSpawn : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
        if (turn == 15)
        {
            new ReportDialogScreen(Text.Get("Map01SpawnDialog010"))
            {
                ReportImage = "Enemies/Swarm",
            }
            .ShowLastOne();
        }
    }

}
