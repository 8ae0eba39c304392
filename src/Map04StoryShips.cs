/*
 * Stages an enemy landing when its hotspot turns Secured. A cinematic exchange and a report play
 * first, then a RaiderMonster group with a count of 2 spawns in each of eight sectors, and finally
 * the camera passes over those same sectors. The spawning happens while the first unfog-and-zoom
 * scope is still open. The empty scopes afterwards visit each landing sector in the same order as
 * the spawns. AlreadyPlayed is consulted only after the Secured check.
 */
using IxveVel.Public;

public class Map04StoryShips : BaseTrigger
{
    protected override bool IsGlobalTrigger { get { return true; } }

    public override void OnStateChange(HotspotState oldState, HotspotState newState)
	{
		if (newState != HotspotState.Secured)
			return;

		if (AlreadyPlayed())
			return;

		using (new UnfogSectorAndZoomScope(GetHotspot()))
		{
			UntranslatedText text = Text.Get("Map04StoryShips010");
			new CinematicDialogScreen(text).ShowWithNext();

			text = Text.Get("Map04StoryShips020");
			new CinematicDialogScreen(text) { LeftImage = "Characters/EnemyLord" }.ShowWithNext();

			text = Text.Get("Map04StoryShips030");
			CinematicDialogScreen screen = new CinematicDialogScreen(text) { LeftImage = "Characters/EnemyLord", RightImage = typeof(CecaeliaCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryShips040");
			screen = new CinematicDialogScreen(text) { LeftImage = "Characters/EnemyLord", RightImage = typeof(CecaeliaCharacter) };
			screen.RightImage.GrayedOut = true;
			screen.ShowWithNext();

			text = Text.Get("Map04StoryShips050");
			new ReportDialogScreen(text) { ReportImage = "ReportTokens/ExclamationMarkIcon", ForceStop = true }.ShowLastOne();

			// spawn in many sectors to simulate a massive landing:
			SpawnInSector(HotspotFinder.Find("sector42"));
			SpawnInSector(HotspotFinder.Find("sector43"));
			SpawnInSector(HotspotFinder.Find("sector44"));
			SpawnInSector(HotspotFinder.Find("sector45"));
			SpawnInSector(HotspotFinder.Find("sector46"));
			SpawnInSector(HotspotFinder.Find("sector47"));
			SpawnInSector(HotspotFinder.Find("sector48"));
			// sector53 is the one sector outside the consecutive 42 to 48 run. With two raiders
			// per sector, the eight calls add sixteen raiders.
			SpawnInSector(HotspotFinder.Find("sector53"));
		}

		// Each block below creates a scope and disposes it straight away, so its only effect is
		// whatever UnfogSectorAndZoomScope does on creation and disposal.
		IHotspotState sector = HotspotFinder.Find("sector42");
		using (new UnfogSectorAndZoomScope(sector))
		{
			// nothing to do, just unveil it
		}

		sector = HotspotFinder.Find("sector43");
		using (new UnfogSectorAndZoomScope(sector))
		{
		}

		sector = HotspotFinder.Find("sector44");
		using (new UnfogSectorAndZoomScope(sector))
		{
		}

		sector = HotspotFinder.Find("sector45");
		using (new UnfogSectorAndZoomScope(sector))
		{
		}

		sector = HotspotFinder.Find("sector46");
		using (new UnfogSectorAndZoomScope(sector))
		{
		}

		sector = HotspotFinder.Find("sector47");
		using (new UnfogSectorAndZoomScope(sector))
		{
		}

		sector = HotspotFinder.Find("sector48");
		using (new UnfogSectorAndZoomScope(sector))
		{
		}

		sector = HotspotFinder.Find("sector53");
		using (new UnfogSectorAndZoomScope(sector))
		{
		}
    }

	/// <summary>
	/// Builds a fresh MonstersBag on every call, holding a RaiderMonster with a count of 2, so each
	/// target sector gets its own group rather than a shared one.
	/// </summary>
	private void SpawnInSector(IHotspotState targetHotspot)
	{
		MonstersBag monsterGroup = new MonstersBag();
		monsterGroup.AddMonster(new RaiderMonster(), 2);

		targetHotspot.SpawnNewEnemies(monsterGroup);
	}
}
