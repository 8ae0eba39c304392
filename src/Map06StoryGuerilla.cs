/*
 * Plays a dialog once its hotspot is Secured, with Cecaelia on the left, first facing Uriel and
 * then facing Meregan. It creates no character and grants no resources, and the final cinematic
 * screen is shown with ShowLastOne rather than a report.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map06StoryGuerilla : BaseTrigger
{
	/// <summary>
	/// Returns true, as in Map06StoryGrigori.
	/// </summary>
	protected override bool IsGlobalTrigger
	{
		get { return true; }
	}
	
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
		// Only the transition into Secured is acted on.
		if( newState != HotspotState.Secured )
			return ;
		
		if( this.AlreadyPlayed() )
			return ;

		using( new UnfogSectorAndZoomScope( GetHotspot() ) )
		{		
			CinematicDialogScreen screen;
			
			// The opening screen has no portrait; the next one shows Cecaelia alone before the
			// two-portrait exchanges begin.
			new CinematicDialogScreen( Text.Get("Map06StoryGuerilla010" ) ).ShowWithNext();
			new CinematicDialogScreen( Text.Get("Map06StoryGuerilla020" ) ) { LeftImage = typeof(CecaeliaCharacter) }.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGuerilla030" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(UrielCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGuerilla040" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(UrielCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGuerilla050" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(UrielCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// The right portrait switches from Uriel to Meregan here, with Cecaelia kept on the
			// left.
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGuerilla060" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(MereganCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGuerilla070" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(MereganCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGuerilla080" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(MereganCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGuerilla090" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(MereganCharacter) };
			screen.RightImage.GrayedOut = true;
			// ShowLastOne ends the chain, and no report or reward follows.
			screen.ShowLastOne();
		}
    }
}
