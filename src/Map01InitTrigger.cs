/*
 * Seeds the game state with 20 Food and 20 Scraps when the Init phase of a turn ends; every other
 * phase does nothing.
 */
using IxveVel.Public;

public class Map01InitTrigger : BaseTrigger
{
    public Map01InitTrigger()
    {
    }

    public override void OnTurnPhaseEnd(int turn, TurnPhase phase)
    {
        if(phase == TurnPhase.Init)
        {
            var resourcesBag = new ResourcesBag(){ Food = 20, Scraps = 20 };
            GameState.Instance.SetupResources(resourcesBag);
        }
    }
}
