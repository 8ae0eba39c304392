using System.Collections.Generic;

using IxveVel.Public;

using UnityEngine;

// -------------------------------------------------------------------
// This trigger is the one to set the boss battle and move on to the 
// next part of the story.
// -------------------------------------------------------------------
public class Map0StoryBoss : BaseTrigger
{
	/// <summary>
	/// Before battle, if any character is in this sector, replaces its enemies with the story boss
	/// and elite soldiers.
	/// </summary>
	public override void OnBeforeBattleGlobal()
	{
		// Find all players in this sector
		List<ICharacterState> allChars = GetHotspot().GetAllCharacters();

		// Check for at least one player in the sector
		if(allChars.Count > 0) {
			// If there's at least one player, override the game to spawn
			// a new monster guaranteed, which is the story boss.
			var newMonsterBag = new IxveVel.Public.MonstersBag();

			newMonsterBag.AddMonster(new IvarDemeryon(), 1);

			newMonsterBag.AddMonster(new EliteSoldierMonster(), 8);

			GetHotspot().SpawnNewEnemies(newMonsterBag);
		}
	}

	public override void OnBattleOutcome(IBattleState battle)
	{
		// A lost fight is expected, but any other outcome only raises a warning. The map is won
		// whatever the result.
		IxveVel.Public.DebugUtils.AssertWarning(battle.FinalOutcome == BattleOutcome.Lost, "Should have lost the last tutorial fight!");
		IxveVel.Public.GameState.Instance.WinMap();
	}
}
