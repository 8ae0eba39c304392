/*
 * Plays a one-time recruitment scene when its hotspot becomes Secured. It creates a Kasem
 * character and shows a chain of cinematic screens, with Kasem on the left facing Cecaelia, Leoric
 * and Micah in turn. A report closes the scene, and then the character is placed on the hotspot.
 * All of it runs inside an unfog-and-zoom scope on that hotspot, which is disposed when the block
 * exits, whether it ends normally or by an exception.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map05StoryKasem : BaseTrigger
{
    /// <summary>
    /// Any transition other than into Secured is ignored, and oldState is never read.
    /// </summary>
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
		if( newState != HotspotState.Secured )
			return ;
		
		// This check comes before CreateCharacter, so a skipped run creates no character.
		if( this.AlreadyPlayed() )
			return ;

        // Created before the dialog so that the same instance can be placed on the map at the end.
        ICharacterState character = GameState.Instance.CreateCharacter( new KasemCharacter() );

		using( new UnfogSectorAndZoomScope( GetHotspot() ) )
		{
			CinematicDialogScreen screen;
			
			// Every screen except the last is shown with ShowWithNext; only the closing report
			// uses ShowLastOne.
			new CinematicDialogScreen( Text.Get("Map05StoryKasem010") ).ShowWithNext();
			new CinematicDialogScreen( Text.Get("Map05StoryKasem020" ) ) { LeftImage = typeof(KasemCharacter) }.ShowWithNext();
			
			// From here on, the grayed-out portrait alternates between left and right on each
			// screen. Kasem stays on the left, and the right portrait changes partner every two
			// screens.
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem030" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem040" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem050" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem060" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem070" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem080" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(MicahCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem090" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem100" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem110" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map05StoryKasem120" ) ) { LeftImage = typeof(KasemCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// Uses a token image path rather than a character type, and sets ForceStop.
			new ReportDialogScreen( Text.Get("Map05StoryKasem130" ) ){ ReportImage = "Characters/Tokens/TokenKasem", ForceStop = true }.ShowLastOne();
			
			// Placement runs inside the scope, after the last screen; the 7 is passed through as
			// given.
			GameState.Instance.AddPerson( character, GetHotspot(), 7 );
        }
        
        return ;
    }
}
