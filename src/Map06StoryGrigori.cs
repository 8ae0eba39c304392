/*
 * Plays a one-time scene when its hotspot is Secured. A Grigori character is created, Grigori
 * converses with Cecaelia, Leoric and Micah, and Cecaelia and Leoric exchange two lines without
 * Grigori. A token report closes the dialog. Placing the character and the 50 Food bonus both
 * happen after the unfog-and-zoom scope has been disposed.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map06StoryGrigori : BaseTrigger
{
	/// <summary>
	/// Overridden to true here and in Map06StoryGuerilla; the other triggers in these files keep
	/// the base value.
	/// </summary>
	protected override bool IsGlobalTrigger
	{
		get { return true; }
	}
	
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
		if( newState != HotspotState.Secured )
			return ;
		
		// Both guards come before CreateCharacter, so a skipped run creates nothing.
		if( this.AlreadyPlayed() )
			return ;
		
        // Created up front so that the same instance reaches AddPerson after the dialog.
        ICharacterState character = GameState.Instance.CreateCharacter( new GrigoriCharacter() );
        
		using( new UnfogSectorAndZoomScope( GetHotspot() ) )
		{
			CinematicDialogScreen screen;
			
			new CinematicDialogScreen( Text.Get("Map06StoryGrigori010" ) ).ShowWithNext();
			new CinematicDialogScreen( Text.Get("Map06StoryGrigori020" ) ) { LeftImage = typeof(GrigoriCharacter) }.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori030" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori040" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori050" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori060" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori070" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori080" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// The only screen with Micah; the next screen returns to Leoric on the right.
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori090" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori100" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori110" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// Screens 120 and 130 drop Grigori from the left portrait and pair Cecaelia with
			// Leoric.
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori120" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori130" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// Grigori returns on the left for the last four exchanges with Cecaelia.
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori140" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori150" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori160" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryGrigori170" ) ) { LeftImage = typeof(GrigoriCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
		
			// A report with a token image path and ForceStop, shown last.
			new ReportDialogScreen( Text.Get("Map06StoryGrigori180" ) ){ ReportImage = "Characters/Tokens/TokenGrigori", ForceStop = true }.ShowLastOne();
		}
		
        // Runs outside the using block, so the scope has already been disposed when the character
        // is placed and the food is added; the 8 is passed through as given.
        GameState.Instance.AddPerson( character, GetHotspot(), 8 );
		GameState.Instance.ModifyCurrentFood( +50 );
        
        return ;
    }
}
