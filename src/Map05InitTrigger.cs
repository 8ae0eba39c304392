/*
 * At the end of the Init turn phase, sets starting resources to 500 leadership, 800 food and 400
 * scraps; every other phase does nothing.
 */
using IxveVel.Public;

public class Map05InitTrigger : BaseTrigger
{
    public override void OnTurnPhaseEnd(int turn, TurnPhase phase)
    {
        if (phase == TurnPhase.Init)
        {
            ResourcesBag resources = new ResourcesBag(){ Leadership = 500, Food = 800, Scraps = 400 };
            GameState.Instance.SetupResources(resources);
        }
    }
}
