/*
 * Once its hotspot is Secured, shows a single report with a randomly chosen wording and then adds
 * 800 Food, 300 Leadership and 200 Scraps.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map05StoryLoot : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
		if( newState != HotspotState.Secured )
			return ;
		
		if( this.AlreadyPlayed() )
			return ;
			
		using( new UnfogSectorAndZoomScope( GetHotspot() ) )
		{
			// The second argument fills the text with a randomly picked man-or-woman wording.
			new ReportDialogScreen( Text.Get("Map05StoryLoot010", BaseRandomEvent.GetManOrWomanTextRandom() ) ){ ReportImage = "ReportTokens/ExclamationMarkIcon" }.ShowLastOne();
			
			GameState.Instance.ModifyCurrentFood( 800 );
			GameState.Instance.ModifyCurrentLeadership( 300 );
			GameState.Instance.ModifyCurrentScraps( 200 );
		}
		
        return ;
    }
}
