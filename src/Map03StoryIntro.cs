/*
 * At a turn start, unless AlreadyPlayed reports true, plays a four-line exchange zoomed on this
 * trigger's hotspot. It then shows a report zoomed on Sector 37, the same hotspot name the ending
 * cinematic uses.
 */
using UnityEngine;
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map03StoryIntro : BaseTrigger
{
	public override void OnNewTurnStart(int turn)
	{
		if (AlreadyPlayed())
			return;

		using (var zoomScope = new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new CinematicDialogScreen(Text.Get("Map03StoryIntro010")){LeftImage = typeof(MicahCharacter)}.ShowWithNext();
			var dialog020 = new CinematicDialogScreen(Text.Get("Map03StoryIntro020")){LeftImage = typeof(MicahCharacter), RightImage = typeof(LeoricCharacter)};
			dialog020.LeftImage.GrayedOut = true;
			dialog020.ShowWithNext();
			// Same Micah and Leoric pair as the previous screen, with the dimming flipped to the
			// right portrait.
			var dialog030 = new CinematicDialogScreen(Text.Get("Map03StoryIntro030")){LeftImage = typeof(MicahCharacter), RightImage = typeof(LeoricCharacter)};
			dialog030.RightImage.GrayedOut = true;
			dialog030.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map03StoryIntro040")){LeftImage = typeof(CecaeliaCharacter)}.ShowWithNext();
		}

		IHotspotState sector37 = HotspotFinder.Find("Sector 37");
		using (var zoomScope = new UnfogSectorAndZoomScope(sector37))
		{
			new ReportDialogScreen(Text.Get("Map03StoryIntro050")){ReportImage = "ReportTokens/ExclamationMarkIcon", ForceStop = true, SpecialStartAction = () => { }}.ShowLastOne();
		}
	}
}
