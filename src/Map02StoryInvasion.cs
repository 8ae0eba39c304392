/*
 * When this trigger's hotspot becomes Secured, plays a five-line dialog zoomed on that hotspot and
 * then a report zoomed on Elevator_Sector02. After that it sets IsStationary to false on
 * Elevator_Sector02. The flag changes only after both dialog blocks have been entered and left.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map02StoryInvasion : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		// Only a transition into Secured continues, and AlreadyPlayed is checked after this, so
		// other state changes never reach it.
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		using (var zoomScope = new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new CinematicDialogScreen(Text.Get("Map02StoryInvasion010")).ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryInvasion020")){LeftImage = typeof(CecaeliaCharacter)}.ShowWithNext();
			var dialog030 = new CinematicDialogScreen(Text.Get("Map02StoryInvasion030")){LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(LeoricCharacter)};
			dialog030.LeftImage.GrayedOut = true;
			dialog030.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryInvasion040")){LeftImage = typeof(MicahCharacter)}.ShowWithNext();
			var dialog050 = new CinematicDialogScreen(Text.Get("Map02StoryInvasion050")){LeftImage = typeof(MicahCharacter), RightImage = typeof(UrielCharacter)};
			dialog050.LeftImage.GrayedOut = true;
			dialog050.ShowLastOne();
		}

		using (var zoomScope = new UnfogSectorAndZoomScope(HotspotFinder.Find("Elevator_Sector02")))
		{
			new ReportDialogScreen(Text.Get("Map02StoryInvasion060")){ReportImage = "ReportTokens/ExclamationMarkIcon", ForceStop = true}.ShowLastOne();
		}

		// Looks the hotspot up again by name and clears the flag only after the report call has
		// returned.
		IHotspotState s02 = HotspotFinder.Find("Elevator_Sector02");
		s02.IsStationary = false;
	}
}
