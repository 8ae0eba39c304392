using System.Collections.Generic;
using IxveVel.Public;

/// <summary>
/// Plays the reunion dialog once a hero and a character carrying the IS_MAP4_MECH marker can reach
/// each other. It then records this in Map04GroupsHaveJoined.
/// </summary>
public class Map04StoryJoining : BaseTrigger
{
	/// <summary>
	/// Runs at every new turn, and the connectivity test repeats each time until a linked pair is
	/// found.
	/// </summary>
	public override void OnNewTurnStart()
	{
		// our turn is at the same time the enemy turn... avoid double check:
		if (VerifyAlreadyPlayed())
		{
			return;
		}

		bool shouldFire = false;
		using (new ProfileTimer("Map04StoryJoining"))
		{
			// calculate here about connectivity of the groups:
			List<ICharacterState> heroesGroup = new List<ICharacterState>();
			List<ICharacterState> newCharactersGroup = new List<ICharacterState>();

			// find all heroes in first group and characters in second group:
			foreach (ICharacterState character in GameState.Instance.GetPeopleList())
			{
				// Characters without the marker read as false, so they land in the heroes group.
				bool isInSecondGroup = (bool) character.GetData("IS_MAP4_MECH", false);		// this is our marker for the group
				if (isInSecondGroup)
					newCharactersGroup.Add(character);
				else
					heroesGroup.Add(character);
			}

			// do a path finding between each cluster and see if something is reachable easily:
			foreach (ICharacterState hero in heroesGroup)
			{
				// If either group is empty, no pair is tested and shouldFire stays false.
				foreach (ICharacterState newCharacter in newCharactersGroup)
				{
					// in map 4, there is no obstacle, so the easy pathfinding will work:
					bool linked = SectorsPathfinding.AreTwoSectorsLinkedByASecurePath(newCharacter.GetLocation(), hero.GetLocation());
					if (linked)
					{
						shouldFire = true;
						// This leaves only the inner loop. The outer loop keeps testing, but
						// nothing sets shouldFire back to false.
						break;		// go out of loop now
					}
				}
			}
		}
		
		// Nothing below runs, not even the log, until a linked pair is found.
		if (!shouldFire)
			return;

		DebugUtils.LogInfo("Map4: the 2 groups have been joined together!");

		if (AlreadyPlayed())
			return;

		// The Map04StorySophia triggers read this flag and skip their reminders once it is set.
		GameState.Instance.StoreData("Map04GroupsHaveJoined", true);

		UntranslatedText text = Text.Get("Map04StoryJoining010");
		new CinematicDialogScreen(text) { LeftImage = typeof(LeoricCharacter) }.ShowWithNext();

		text = Text.Get("Map04StoryJoining020");
		new CinematicDialogScreen(text).ShowWithNext();

		text = Text.Get("Map04StoryJoining030");
		new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter) }.ShowWithNext();

		text = Text.Get("Map04StoryJoining040");
		CinematicDialogScreen screen = new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter), RightImage = typeof(LeoricCharacter) };
		screen.LeftImage.GrayedOut = true;
		screen.ShowWithNext();

		text = Text.Get("Map04StoryJoining050");
		screen = new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter), RightImage = typeof(LeoricCharacter) };
		screen.RightImage.GrayedOut = true;
		screen.ShowWithNext();

		text = Text.Get("Map04StoryJoining060");
		screen = new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter), RightImage = typeof(CecaeliaCharacter) };
		screen.LeftImage.GrayedOut = true;
		screen.ShowWithNext();

		text = Text.Get("Map04StoryJoining070");
		screen = new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter), RightImage = typeof(CecaeliaCharacter) };
		screen.RightImage.GrayedOut = true;
		screen.ShowWithNext();

		text = Text.Get("Map04StoryJoining080");
		screen = new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter), RightImage = typeof(MicahCharacter) };
		screen.LeftImage.GrayedOut = true;
		screen.ShowWithNext();

		text = Text.Get("Map04StoryJoining090");
		screen = new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter), RightImage = typeof(MicahCharacter) };
		screen.RightImage.GrayedOut = true;
		// From here on, the remaining screens use ShowLastOne instead of ShowWithNext.
		screen.ShowLastOne();

		text = Text.Get("Map04StoryJoining100");
		screen = new CinematicDialogScreen(text) { LeftImage = typeof(SophiaCharacter), RightImage = typeof(LeoricCharacter) };
		screen.LeftImage.GrayedOut = true;
		screen.ShowLastOne();

		text = Text.Get("Map04StoryJoining110");
		new CinematicDialogScreen(text) { LeftImage = typeof(CecaeliaCharacter) }.ShowLastOne();
	}
}
