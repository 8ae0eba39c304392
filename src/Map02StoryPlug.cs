/*
 * When its hotspot becomes Secured, plays a ten-line cinematic zoomed on that hotspot and then a
 * report zoomed on DockSector017. It then opens an unfog-and-zoom scope on GenericSectorCity15
 * that shows no dialog. Portraits mix character types with texture paths such as
 * Characters/MaleMechBody. The first and fourth lines have no portrait at all.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map02StoryPlug : BaseTrigger
{
	/// <summary>
	/// Overrides BaseTrigger's IsGlobalTrigger to return true. What a global trigger does
	/// differently is decided inside BaseTrigger.
	/// </summary>
	protected override bool IsGlobalTrigger { get { return true; } }
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		using(new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new CinematicDialogScreen(Text.Get("Map02StoryPlug020")).ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryPlug030")){LeftImage = typeof(MicahCharacter)}.ShowWithNext();
			// LeftImage takes a texture path string here, where other screens pass a character
			// type.
			new CinematicDialogScreen(Text.Get("Map02StoryPlug040")){LeftImage = "Characters/MaleMechBody"}.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryPlug045")).ShowWithNext();
			var dialog050 = new CinematicDialogScreen(Text.Get("Map02StoryPlug050")){LeftImage = "Characters/MaleMechBody", RightImage = typeof(LeoricCharacter)};
			dialog050.LeftImage.GrayedOut = true;
			dialog050.ShowWithNext();
			var dialog060 = new CinematicDialogScreen(Text.Get("Map02StoryPlug060")){LeftImage = "Characters/MaleMechBody", RightImage = typeof(LeoricCharacter)};
			dialog060.RightImage.GrayedOut = true;
			dialog060.ShowWithNext();
			var dialog070 = new CinematicDialogScreen(Text.Get("Map02StoryPlug070")){LeftImage = "Characters/MaleMechBody", RightImage = typeof(CecaeliaCharacter)};
			dialog070.LeftImage.GrayedOut = true;
			dialog070.ShowWithNext();
			var dialog080 = new CinematicDialogScreen(Text.Get("Map02StoryPlug080")){LeftImage = "Characters/MaleMechBody", RightImage = typeof(CecaeliaCharacter)};
			dialog080.RightImage.GrayedOut = true;
			dialog080.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryPlug090")){LeftImage = typeof(MereganCharacter)}.ShowWithNext();
			var dialog100 = new CinematicDialogScreen(Text.Get("Map02StoryPlug100")){LeftImage = typeof(MereganCharacter), RightImage = typeof(MicahCharacter)};
			dialog100.LeftImage.GrayedOut = true;
			dialog100.ShowWithNext();
		}

		var dockSector = HotspotFinder.Find("DockSector017");
		using(new UnfogSectorAndZoomScope(dockSector))
		{
			new ReportDialogScreen(Text.Get("Map02StoryPlug110")){ReportImage = "ReportTokens/ExclamationMarkIcon", ForceStop = true, SpecialStartAction = () => { }}.ShowLastOne();
		}

		// The using block is empty, so this hotspot only goes through the scope's construction and
		// disposal, after the report call has returned.
		var s = HotspotFinder.Find("GenericSectorCity15");
		using (new UnfogSectorAndZoomScope(s))
		{
		}
	}
}
