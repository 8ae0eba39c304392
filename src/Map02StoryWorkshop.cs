/*
 * When this trigger's hotspot becomes Secured and AlreadyPlayed is false, zooms on it and shows a
 * single report with the exclamation-mark icon.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map02StoryWorkshop : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		using (var zoomScope = new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new ReportDialogScreen(Text.Get("Map02StoryWorkshop010")){ReportImage = "ReportTokens/ExclamationMarkIcon"}.ShowLastOne();
		}
	}
}
