/*
 * When its hotspot becomes Secured, shows a single report with the hotspot unfogged and zoomed,
 * and adds 40 food while that scope is still open.
 */
using IxveVel.Public;

public class Map04StoryLoot : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		using (new UnfogSectorAndZoomScope(GetHotspot()))
		{
			UntranslatedText text = Text.Get("Map04StoryLoot010");
			new ReportDialogScreen(text){ ReportImage = "ReportTokens/ExclamationMarkIcon" }.ShowLastOne();

			GameState.Instance.ModifyCurrentFood(40);
		}
	}
}
