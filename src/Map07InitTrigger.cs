/*
 * When the Init turn phase ends, hands SetupResources a newly constructed ResourcesBag with
 * nothing assigned to it; other phases do nothing.
 */
using IxveVel.Public;

public class Map07InitTrigger : BaseTrigger
{
    public override void OnTurnPhaseEnd(int turn, TurnPhase phase)
    {
        if (phase == TurnPhase.Init)
        {
            ResourcesBag startingResources = new ResourcesBag();
            GameState.Instance.SetupResources(startingResources);
        }
    }
}
