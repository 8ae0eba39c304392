/*
 * When this hotspot becomes Secured, creates a Mechanic-archetype generic character and plays an
 * exchange zoomed on the hotspot in which it appears. It then shows a report naming it, adds it at
 * this hotspot and raises leadership by 25. One extra line is inserted only when a Wondor
 * character exists.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map03StoryMechanic : BaseTrigger
{
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;
		
		var character = GameState.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Mechanic, 4));
		using (new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new CinematicDialogScreen(Text.Get("Map03StoryMechanic010")){LeftImage = typeof(CecaeliaCharacter)}.ShowWithNext();
			var dialog020 = new CinematicDialogScreen(Text.Get("Map03StoryMechanic020")){LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(LeoricCharacter)};
			dialog020.LeftImage.GrayedOut = true;
			dialog020.ShowWithNext();
			if (GameState.Instance.FindCharacterByType(typeof(WondorCharacter)) != null)
			{
				var dialog025 = new CinematicDialogScreen(Text.Get("Map03StoryMechanic025")){LeftImage = typeof(WondorCharacter), RightImage = typeof(LeoricCharacter)};
				dialog025.RightImage.GrayedOut = true;
				dialog025.ShowWithNext();
			}
			new CinematicDialogScreen(Text.Get("Map03StoryMechanic030")){LeftImage = typeof(MicahCharacter)}.ShowWithNext();
			var dialog040 = new CinematicDialogScreen(Text.Get("Map03StoryMechanic040")){LeftImage = typeof(MicahCharacter), RightImage = character.FullBodyTexture};
			dialog040.LeftImage.GrayedOut = true;
			dialog040.ShowWithNext();
			var dialog050 = new CinematicDialogScreen(Text.Get("Map03StoryMechanic050")){LeftImage = typeof(CecaeliaCharacter), RightImage = character.FullBodyTexture};
			dialog050.RightImage.GrayedOut = true;
			dialog050.ShowWithNext();
			new ReportDialogScreen(Text.Get("Map03StoryMechanic060", character.CharacterInfo.FullName.Translate())){ReportImage = character.FaceTexture, ForceStop = true}.ShowLastOne();

			GameState.Instance.AddPerson(character, this.GetHotspot());
			GameState.Instance.ModifyCurrentLeadership(25);
		}
	}
}
