/*
 * When this hotspot becomes Secured, plays a seven-line exchange zoomed on it, unless the game
 * state holds a true FortressHasBeenDiscovered flag. Most lines pair Leoric on the left with Uriel
 * on the right and alternate which side is dimmed. The exchange ends with a Micah line shown by
 * ShowLastOne.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map02StoryMislead : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		// False is passed as the default for the lookup. When the flag reads true, the method logs
		// a message and returns before any dialog is built.
		var discovered = (bool)GameState.Instance.GetData("FortressHasBeenDiscovered", false);
		if (discovered)
		{
			DebugUtils.LogInfo("Fortress has been destroyed, skipping dialog");
			return;
		}

		using (new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new CinematicDialogScreen(Text.Get("Map02StoryMislead010")){LeftImage = typeof(LeoricCharacter)}.ShowWithNext();
			var dialog020 = new CinematicDialogScreen(Text.Get("Map02StoryMislead020")){LeftImage = typeof(LeoricCharacter), RightImage = typeof(UrielCharacter)};
			// The dimming alternates by line: 020, 040 and 060 dim Leoric on the left, and 030 and
			// 050 dim Uriel on the right.
			dialog020.LeftImage.GrayedOut = true;
			dialog020.ShowWithNext();
			var dialog030 = new CinematicDialogScreen(Text.Get("Map02StoryMislead030")){LeftImage = typeof(LeoricCharacter), RightImage = typeof(UrielCharacter)};
			dialog030.RightImage.GrayedOut = true;
			dialog030.ShowWithNext();
			var dialog040 = new CinematicDialogScreen(Text.Get("Map02StoryMislead040")){LeftImage = typeof(LeoricCharacter), RightImage = typeof(UrielCharacter)};
			dialog040.LeftImage.GrayedOut = true;
			dialog040.ShowWithNext();
			var dialog050 = new CinematicDialogScreen(Text.Get("Map02StoryMislead050")){LeftImage = typeof(LeoricCharacter), RightImage = typeof(UrielCharacter)};
			dialog050.RightImage.GrayedOut = true;
			dialog050.ShowWithNext();
			var dialog060 = new CinematicDialogScreen(Text.Get("Map02StoryMislead060")){LeftImage = typeof(LeoricCharacter), RightImage = typeof(UrielCharacter)};
			dialog060.LeftImage.GrayedOut = true;
			dialog060.ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map02StoryMislead070")){LeftImage = typeof(MicahCharacter)}.ShowLastOne();
		}
	}
}
