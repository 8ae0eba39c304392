using System.Linq;

using IxveVel.Public;

using UnityEngine;

// -------------------------------------------------------------------
// Shows the story ending once the tutorial boss battle is reached
// -------------------------------------------------------------------
public static class Map0StoryEnding
{
	/// <summary>
	/// Key under which the flag lives in the game state. Renaming it makes any previously stored
	/// flag unreadable.
	/// </summary>
	private const string TUTORIAL_BOSS_BATTLE_PLAYED_TOKEN = "TUTORIAL_BOSS_BATTLE_PLAYED_TOKEN";

	// Stores and checks if the battle has already been played
	public static bool TutorialBossBattlePlayed
	{
		get {
			// Retrieve from the game state or false if it's not there
			return (bool)IxveVel.Public.GameState.Instance.GetData(TUTORIAL_BOSS_BATTLE_PLAYED_TOKEN, false);
		}
		set {
			// Store the data
			IxveVel.Public.GameState.Instance.StoreData(TUTORIAL_BOSS_BATTLE_PLAYED_TOKEN, value);
		}
	}

	/// <summary>
	/// Plays the five-screen ending at most once per game state. Later calls return at once.
	/// </summary>
	public static void Show()
	{
		// Checks if the dialogue has previously been played, marking it as played if it hasn't
		if(TutorialBossBattlePlayed) {
			return;
		}
		// The flag is set before any screen is built, so a second call during or after this
		// sequence returns early.
		TutorialBossBattlePlayed = true;

		// Intro text
		var dialogue1 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("Map0StoryEnding010"),
			// No characters needed
			new object[0]
		);
		dialogue1.LeftImage = typeof(FatherCharacter);
		dialogue1.ShowWithNext();

		var dialogue2 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("Map0StoryEnding020"),
			// No characters needed
			new object[0]
		);
		dialogue2.LeftImage = typeof(FatherCharacter);
		dialogue2.RightImage = typeof(MereganCharacter);
		dialogue2.LeftImage.GrayedOut = true;
		dialogue2.ShowWithNext();

		var dialogue3 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("Map0StoryEnding030"),
			// No characters needed
			new object[0]
		);
		// This screen sets no portraits, unlike the others in the sequence.
		dialogue3.ShowWithNext();

		var dialogue4 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("Map0StoryEnding040"),
			// No characters needed
			new object[0]
		);
		dialogue4.LeftImage = typeof(FatherCharacter);
		dialogue4.ShowWithNext();

		var dialogue5 = new IxveVel.Public.CinematicDialogScreen(
			// Get the text entry
			IxveVel.Public.Text.Get("Map0StoryEnding050"),
			// No characters needed
			new object[0]
		);
		dialogue5.LeftImage = typeof(FatherCharacter);
		dialogue5.RightImage = "Characters/EnemyLord";
		dialogue5.LeftImage.GrayedOut = true;
		// Only the final screen uses ShowLastOne. The four before it use ShowWithNext, so they
		// play as one chain.
		dialogue5.ShowLastOne();
	}
}
