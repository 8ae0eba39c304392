/*
 * Introduces Fiodor when its hotspot turns Secured. The character state is created first, and a
 * long two-portrait conversation then plays with the hotspot unfogged and in view. A report
 * follows over Sector12, and AddPerson finally places the character at the hotspot.
 * IsGlobalTrigger is overridden to true. Map05StoryEnding later looks up a FiodorCharacter to
 * decide whether to add Fiodor's closing line.
 */
using IxveVel.Public;

public class Map05StoryFiodor : BaseTrigger
{
    protected override bool IsGlobalTrigger { get { return true; } }

    public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		// State changes other than Secured return before AlreadyPlayed is consulted.
		if (AlreadyPlayed())
			return;

		// create the character in the state first so the token can be created in Unity:
		ICharacterState fiodor = GameState.Instance.CreateCharacter(new FiodorCharacter());

		// This scope stays open for the whole conversation and is disposed before the Sector12
		// report.
		using (new UnfogSectorAndZoomScope(GetHotspot()))
		{
			UntranslatedText text = Text.Get("Map05StoryFiodor010");
			// The opening line has no portrait; the next one shows Fiodor alone.
			new CinematicDialogScreen(text).ShowWithNext();

			text = Text.Get("Map05StoryFiodor020");
			new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter) }.ShowWithNext();

			text = Text.Get("Map05StoryFiodor030");
			// From here on every screen keeps Fiodor on the left and changes the right-hand
			// portrait between Cecaelia, Leoric and Micah, graying out exactly one of the two
			// portraits on each screen.
			CinematicDialogScreen screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor040");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor050");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor060");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor070");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor080");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor090");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor100");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(MicahCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor110");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(MicahCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor120");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(LeoricCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor130");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(LeoricCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor140");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map05StoryFiodor150");
			screen = new CinematicDialogScreen(text) { LeftImage = typeof(FiodorCharacter), RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();
		}

		// put the report on another sector to get more visibility:
		IHotspotState sector12 = HotspotFinder.Find("Sector12");
		// The first scope has already been disposed when this one opens, so the two unfog-and-zoom
		// scopes never overlap.
		using (new UnfogSectorAndZoomScope(sector12))
		{
			UntranslatedText text = Text.Get("Map05StoryFiodor160");
			// ForceStop is set only on this report, the last screen of the sequence.
			new ReportDialogScreen(text) { ReportImage = "Characters/Tokens/TokenFiodor", ForceStop = true }.ShowLastOne();
		}

		// person is succeptible to be out of the map, so DON'T clamp... and put it straight in the encountered list:
		GameState.Instance.AddPerson(fiodor, GetHotspot(), 7);
	}
}
