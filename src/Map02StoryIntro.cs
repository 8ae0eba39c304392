/*
 * Plays the map's opening cinematic at a turn start. It shows five portrait dialog lines while
 * this trigger's hotspot is unfogged and zoomed, then a report focused on the Elevator_Sector12
 * hotspot. Each line is queued with ShowWithNext, and the report ends the chain with ShowLastOne.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map02StoryIntro : BaseTrigger
{
	public override void OnNewTurnStart(int turn)
	{
		// This guard runs on every turn start, and once AlreadyPlayed reports true the whole
		// sequence is skipped.
		if (AlreadyPlayed())
			return;

		using (var zoomScope = new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new CinematicDialogScreen(Text.Get("Map02StoryIntro010")){LeftImage = typeof(UrielCharacter)}.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryIntro020")){LeftImage = typeof(CecaeliaCharacter)}.ShowWithNext();
			var dialog030 = new CinematicDialogScreen(Text.Get("Map02StoryIntro030")){LeftImage = typeof(UrielCharacter), RightImage = typeof(MereganCharacter)};
			// Dims the left portrait (Uriel) before the screen is shown, leaving Meregan on the
			// right undimmed.
			dialog030.LeftImage.GrayedOut = true;
			dialog030.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryIntro040")){LeftImage = typeof(LeoricCharacter)}.ShowWithNext();
			var dialog050 = new CinematicDialogScreen(Text.Get("Map02StoryIntro050")){LeftImage = typeof(LeoricCharacter), RightImage = typeof(MicahCharacter)};
			dialog050.LeftImage.GrayedOut = true;
			dialog050.ShowWithNext();
		}
		
		// The first scope is disposed at its closing brace, so the report zooms on this second
		// hotspot instead.
		IHotspotState sector12 = HotspotFinder.Find("Elevator_Sector12");
		using (var zoomScope = new UnfogSectorAndZoomScope(sector12))
		{
			new ReportDialogScreen(Text.Get("Map02StoryIntro060")){ReportImage = "ReportTokens/ExclamationMarkIcon", ForceStop = true, SpecialStartAction = () => { }}.ShowLastOne();
		}
	}
}
