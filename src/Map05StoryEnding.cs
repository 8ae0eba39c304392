/*
 * Plays the closing cinematic over Sector37 and ends with the victory screen. Show is static, so
 * it does not depend on a trigger instance or its hotspot. The Fiodor and Kasem lines are inserted
 * only when FindCharacterByType finds a character of that type, such as the one Map05StoryFiodor
 * creates. The final screen's SpecialEndAction opens NGUIVictoryScreen.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map05StoryEnding : BaseTrigger
{
	

	public static void Show()
	{
		IHotspotState sector37 = HotspotFinder.Find("Sector37");
		using (new UnfogSectorAndZoomScope(sector37))
		{
			UntranslatedText text = Text.Get("Map05StoryEnding010");
			new CinematicDialogScreen(text) { LeftImage = typeof(MicahCharacter) }.ShowWithNext();

			// A null result means no FiodorCharacter is found, and the conversation goes straight
			// from the first line to the next main one.
			if (GameState.Instance.FindCharacterByType(typeof(FiodorCharacter)) != null)
			{
				text = Text.Get("Map05StoryEnding015");
				CinematicDialogScreen fiodorScreen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(CecaeliaCharacter) };
				fiodorScreen.RightImage.GrayedOut = true;
				fiodorScreen.ShowWithNext();
			}

			text = Text.Get("Map05StoryEnding020");
			CinematicDialogScreen screen = new CinematicDialogScreen(text) { LeftImage = typeof(MicahCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			if (GameState.Instance.FindCharacterByType(typeof(KasemCharacter)) != null)
			{
				text = Text.Get("Map05StoryEnding025");
				CinematicDialogScreen kasemScreen = new CinematicDialogScreen(text) { LeftImage = typeof(KasemCharacter), RightImage = typeof(CecaeliaCharacter) };
				kasemScreen.RightImage.GrayedOut = true;
				kasemScreen.ShowWithNext();
			}

			text = Text.Get("Map05StoryEnding030");
			new CinematicDialogScreen(text) { LeftImage = typeof(LeoricCharacter), SpecialEndAction = delegate()
			{
				NGUIVictoryScreen.Instance.ShowVictoryScreen();
			} }.ShowLastOne();
	
		}
	}
}
