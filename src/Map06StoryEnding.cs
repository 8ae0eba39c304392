/*
 * Static entry point that plays the closing cinematic on the hotspot named Sector02. Leoric talks
 * with Micah and then with Cecaelia, and the final Micah screen carries an action that opens the
 * victory screen. It overrides no trigger callback, so it runs only when something calls Show.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map06StoryEnding : BaseTrigger
{
	public static void Show()
	{
		// The sector is looked up by name rather than through GetHotspot, because a static method
		// has no trigger instance.
		var hotspot = HotspotFinder.Find( "Sector02" );

		using( new UnfogSectorAndZoomScope( hotspot ) )
		{
			CinematicDialogScreen screen;
			
			new CinematicDialogScreen( Text.Get("Map06StoryEnding010" ) ).ShowWithNext();
			new CinematicDialogScreen( Text.Get("Map06StoryEnding020" ) ) { LeftImage = typeof(LeoricCharacter) }.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryEnding030" ) ) { LeftImage = typeof(LeoricCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// A single-portrait screen placed between two-portrait ones, showing only Leoric.
			new CinematicDialogScreen( Text.Get("Map06StoryEnding040" ) ) { LeftImage = typeof(LeoricCharacter) }.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryEnding050" ) ) { LeftImage = typeof(LeoricCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryEnding060" ) ) { LeftImage = typeof(LeoricCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryEnding070" ) ) { LeftImage = typeof(LeoricCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryEnding080" ) ) { LeftImage = typeof(LeoricCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// The last screen uses ShowLastOne and passes, as SpecialEndAction, a lambda that
			// calls ShowVictoryScreen.
			new CinematicDialogScreen( Text.Get("Map06StoryEnding090" ) ) { LeftImage = typeof(MicahCharacter), SpecialEndAction = () => { NGUIVictoryScreen.Instance.ShowVictoryScreen(); } }.ShowLastOne();
		}
	}
}
