/*
 * Plays the map's opening conversation at the first turn start where AlreadyPlayed returns false;
 * the turn number is not checked. The dialog runs with the trigger's hotspot unfogged and zoomed.
 * A second scope then switches to Sector37 for the goal report, the same sector Map05StoryEnding
 * uses for the finale.
 */
using IxveVel.Public;

public class Map05StoryIntro : BaseTrigger
{
	public override void OnNewTurnStart(int turn)
	{
		if (AlreadyPlayed())
			return;

		using (new UnfogSectorAndZoomScope(GetHotspot()))
		{
			UntranslatedText text = Text.Get("Map05StoryIntro010");
			new CinematicDialogScreen(text) { LeftImage = typeof(MicahCharacter) }.ShowWithNext();

			text = Text.Get("Map05StoryIntro020");
			CinematicDialogScreen screen = new CinematicDialogScreen(text) { LeftImage = typeof(MicahCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryIntro030");
			new CinematicDialogScreen(text) { LeftImage = typeof(CecaeliaCharacter) }.ShowWithNext();

			text = Text.Get("Map05StoryIntro040");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
		}

		// put the goal Report outside this sector to get more visibility on it:
		IHotspotState sector37 = HotspotFinder.Find("Sector37");
		using (new UnfogSectorAndZoomScope(sector37))
		{
			UntranslatedText text = Text.Get("Map05StoryIntro050");
			// ForceStop is set on this closing report and on none of the cinematic screens before
			// it.
			new ReportDialogScreen(text) { ReportImage = "ReportTokens/ExclamationMarkIcon", ForceStop = true }.ShowLastOne();
		}
	}

}
