/*
 * When this hotspot becomes Secured and AlreadyPlayed is false, shows a report zoomed on it and
 * adds 40 food.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map03StoryLoot1 : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		using (new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new ReportDialogScreen(Text.Get("Map03StoryLoot010")){ReportImage = "ReportTokens/ExclamationMarkIcon"}.ShowLastOne();
			// The food is added after the report call returns.
			GameState.Instance.ModifyCurrentFood(40);
		}
	}
}
