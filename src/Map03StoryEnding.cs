/*
 * Plays the closing seven-line cinematic zoomed on the Sector 37 hotspot and opens the victory
 * screen when the last line ends. Show is static and overrides no trigger callback, so it runs
 * only when some caller invokes it. Unlike the other story triggers, it does not check
 * AlreadyPlayed.
 */
using UnityEngine;
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map03StoryEnding : BaseTrigger
{

	public static void Show()
	{
		IHotspotState s = HotspotFinder.Find("Sector 37");
		using(new UnfogSectorAndZoomScope(s))
		{
			new CinematicDialogScreen(Text.Get("Map03StoryEnding010")){LeftImage = typeof(MicahCharacter)}.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map03StoryEnding020")).ShowWithNext();
			// RightImage takes a texture path string, so this speaker has no character type.
			var dialog030 = new CinematicDialogScreen(Text.Get("Map03StoryEnding030")){LeftImage = typeof(CecaeliaCharacter), RightImage = "Characters/FemaleWorkerBody"};
			dialog030.LeftImage.GrayedOut = true;
			dialog030.ShowWithNext();
			var dialog040 = new CinematicDialogScreen(Text.Get("Map03StoryEnding040")){LeftImage = typeof(CecaeliaCharacter), RightImage = "Characters/MaleMechBody01"};
			dialog040.LeftImage.GrayedOut = true;
			dialog040.ShowWithNext();
			var dialog050 = new CinematicDialogScreen(Text.Get("Map03StoryEnding050")){LeftImage = typeof(CecaeliaCharacter), RightImage = "Characters/MaleMechBody01"};
			dialog050.RightImage.GrayedOut = true;
			dialog050.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map03StoryEnding060")){LeftImage = typeof(LeoricCharacter)}.ShowWithNext();
			var dialog070 = new CinematicDialogScreen(Text.Get("Map03StoryEnding070")){LeftImage = typeof(LeoricCharacter), RightImage = "Characters/FemaleWorkerBody"};
			dialog070.LeftImage.GrayedOut = true;
			// Assigned before ShowLastOne so the action is on the final screen when that screen is
			// shown.
			dialog070.SpecialEndAction = () => NGUIVictoryScreen.Instance.ShowVictoryScreen();
			dialog070.ShowLastOne();
		}
	}

}
