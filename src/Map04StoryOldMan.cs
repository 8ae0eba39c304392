/*
 * Plays a long cinematic conversation when its hotspot turns Secured, then brings a new
 * TheOldManCharacter into play at that hotspot. The character state is created before any screen
 * is shown. The dialog chain runs inside an unfog-and-zoom scope on the hotspot, and a final
 * report naming the character comes before AddPerson places it.
 */
using IxveVel.Public;

public class Map04StoryOldMan : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
            return;

        // Checked only after the Secured test, so other state changes never reach AlreadyPlayed.
        if (AlreadyPlayed())
            return;

		// create the character in the state first so the token can be created in Unity:
		ICharacterState oldMan = GameState.Instance.CreateCharacter(new TheOldManCharacter());

		using (new UnfogSectorAndZoomScope(GetHotspot()))
		{
			UntranslatedText text = Text.Get("Map04StoryOldMan020");
			// The opening line is shown without any portrait.
			new CinematicDialogScreen(text).ShowWithNext();

			text = Text.Get("Map04StoryOldMan030");
			new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter) }.ShowWithNext();

			text = Text.Get("Map04StoryOldMan040");
			// From here on each screen shows two portraits and grays out one of them, switching
			// sides between the lines of each exchange.
			CinematicDialogScreen screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan050");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan060");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan070");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan080");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan090");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan100");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan110");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(MicahCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryOldMan120");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(TheOldManCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			// The report text takes the created character's translated full name as an argument,
			// which is why the character has to exist before this point.
			text = Text.Get("Map04StoryOldMan130", oldMan.CharacterInfo.FullName.Translate());
			// ForceStop is set on this closing report and on none of the cinematic screens before
			// it.
			new ReportDialogScreen(text) { ReportImage = "Characters/Tokens/TokenTheOldMan", ForceStop = true }.ShowLastOne();

			// person is succeptible to be out of the map, so DON'T clamp... and put it straight in the encountered list:
			GameState.Instance.AddPerson(oldMan, GetHotspot(), 5);
		}
    }
}
