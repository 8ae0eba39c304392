/*
 * The first time its hotspot becomes Secured, moves Cecaelia's character there unless she or
 * Uriel's character is already on it. It then advances the map 1 rally tutorial step.
 */
using IxveVel.Public;
using UnityEngine;


public class Map01TutorialRally : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured) return;
        if (AlreadyPlayed()) return;

        var corporal = GameState.Instance.FindCharacterByType(typeof(CecaeliaCharacter));
        var leeroy = GameState.Instance.FindCharacterByType(typeof(UrielCharacter));
        // The teleport is skipped if either character is missing; the tutorial advances either
        // way.
        if (corporal != null && leeroy != null && corporal.GetLocation() != GetHotspot() && leeroy.GetLocation() != GetHotspot())
        {
            GameState.Instance.TeleportPerson(corporal, GetHotspot());
        }

        TutorialManager.AdvanceTutorialForMap1Rally();
    }

    protected override bool IsGlobalTrigger => true;
    
}
