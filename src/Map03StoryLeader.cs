/*
 * When this hotspot becomes Secured, creates a Medic-archetype generic character and plays a
 * nine-line cinematic in which that character's full-body texture is the left portrait. Next it
 * shows a report with the character's face and name. Finally it adds the character as a person at
 * this hotspot and raises leadership by 25. Everything after the guards runs inside one
 * unfog-and-zoom scope on this hotspot.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map03StoryLeader : BaseTrigger
{
	protected override bool IsGlobalTrigger { get { return true; } }
	public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		// Created before the dialog because its textures and name feed the portraits and the
		// report. It joins the hotspot only later, through AddPerson.
		var character = GameState.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Medic, 4));
		using (new UnfogSectorAndZoomScope(this.GetHotspot()))
		{
			new CinematicDialogScreen(Text.Get("Map03StoryLeader010")).ShowWithNext();
			new CinematicDialogScreen(Text.Get("Map03StoryLeader020")){LeftImage = character.FullBodyTexture}.ShowWithNext();
			var dialog030 = new CinematicDialogScreen(Text.Get("Map03StoryLeader030")){LeftImage = character.FullBodyTexture, RightImage = typeof(MicahCharacter)};
			dialog030.LeftImage.GrayedOut = true;
			dialog030.ShowWithNext();
			var dialog040 = new CinematicDialogScreen(Text.Get("Map03StoryLeader040")){LeftImage = character.FullBodyTexture, RightImage = typeof(MicahCharacter)};
			dialog040.RightImage.GrayedOut = true;
			dialog040.ShowWithNext();
			var dialog050 = new CinematicDialogScreen(Text.Get("Map03StoryLeader050")){LeftImage = character.FullBodyTexture, RightImage = typeof(CecaeliaCharacter)};
			dialog050.LeftImage.GrayedOut = true;
			dialog050.ShowWithNext();
			var dialog060 = new CinematicDialogScreen(Text.Get("Map03StoryLeader060")){LeftImage = character.FullBodyTexture, RightImage = typeof(CecaeliaCharacter)};
			dialog060.RightImage.GrayedOut = true;
			dialog060.ShowWithNext();
			var dialog070 = new CinematicDialogScreen(Text.Get("Map03StoryLeader070")){LeftImage = character.FullBodyTexture, RightImage = typeof(LeoricCharacter)};
			dialog070.LeftImage.GrayedOut = true;
			dialog070.ShowWithNext();
			var dialog080 = new CinematicDialogScreen(Text.Get("Map03StoryLeader080")){LeftImage = character.FullBodyTexture, RightImage = typeof(CecaeliaCharacter)};
			dialog080.LeftImage.GrayedOut = true;
			dialog080.ShowWithNext();
			var dialog090 = new CinematicDialogScreen(Text.Get("Map03StoryLeader090")){LeftImage = character.FullBodyTexture, RightImage = typeof(CecaeliaCharacter)};
			dialog090.RightImage.GrayedOut = true;
			dialog090.ShowWithNext();
			// The translated full name is passed to Text.Get as an argument for the
			// Map03StoryLeader100 text.
			new ReportDialogScreen(Text.Get("Map03StoryLeader100", character.CharacterInfo.FullName.Translate())){ReportImage = character.FaceTexture, ForceStop = true}.ShowLastOne();

			// Runs after the report call returns and while still inside the scope; the character
			// is placed at this trigger's hotspot.
			GameState.Instance.AddPerson(character, this.GetHotspot());
			GameState.Instance.ModifyCurrentLeadership(25);
		}
	}
}
