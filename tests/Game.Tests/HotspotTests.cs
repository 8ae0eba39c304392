using IxveVel.InternalGameCode;
using IxveVel.Public;
using Xunit;
using Object = UnityEngine.Object;

// What a save holds of the map beyond the turn and the people, as GameManager joins the hotspots.
public class HotspotTests
{
    // Each hotspot's state, walls, rally, data bag and fog, its enemies, the characters' tasks; the map's data bag (with
    // a list of strings, as RandomEventsManager stores one) and its default spawner
    [Fact]
    public void AHotspotsStateTasksAndCharactersComeBackWithTheQuickSave()
    {
        Game.StartMap();

        HotspotInternal home = Game.Sector("Sector01");
        HotspotInternal next = Game.Sector("Sector02");
        ICharacterState mover = Game.People[0];
        System.Type moverType = mover.CharacterLogic.GetType();
        ((CharacterStateInternal)mover).SetLocation(next);
        next.AddCharacterToTask(typeof(AttackMapTask), mover, false);
        home.CurrentSectorHP = 7;
        home.ResourcesGenerationCurrentValue = 4;
        home.StoreData("HOTSPOT_TEST_TOKEN", 12);
        GameState.Instance.CurrentMapData.StoreData("MAP_TEST_TOKEN", new List<string> { "ExplorationMob" });
        Game.Sector("Sector03").RemoveFogOfWar();
        int enemies = Game.Sector("Sector03").EnemiesInSector.Count();
        GameManager.Instance.Serializer.QuickSaveGame();

        ScenesTransitions.LoadQuickSave();
        HotspotInternal saved = home;
        // Up to 100 frames, until a hotspot with the old one's name but a new object stands in the
        // scene, which shows the load has replaced it.
        for (int i = 0; i < 100 && !Object.FindObjectsOfType<HotspotInternal>().Any(h => h.name == saved.name && h != saved); i++)
        {
            Runner.RunFrames(1);
        }

        // Looked up again: the old references are to the scene before the load.
        home = Game.Sector("Sector01");
        next = Game.Sector("Sector02");
        Assert.Equal(7, home.CurrentSectorHP);
        Assert.Equal(4, home.ResourcesGenerationCurrentValue);
        Assert.Equal(12, home.GetData("HOTSPOT_TEST_TOKEN", 0));
        Assert.Equal(new List<string> { "ExplorationMob" }, (List<string>)GameState.Instance.CurrentMapData.GetData("MAP_TEST_TOKEN", null));
        Assert.IsType<DefaultSpawner>(Assert.Single(GameManager.Instance.DefaultSpawners));
        Assert.Equal(HotspotState.Enemy, next.State);
        Assert.False(Game.Sector("Sector03").IsFoggy);
        Assert.Equal(enemies, Game.Sector("Sector03").EnemiesInSector.Count());
        ICharacterState attacker = Assert.Single(next.GetAllCharacters());
        Assert.Equal(moverType, attacker.CharacterLogic.GetType());
        Assert.IsType<AttackMapTask>(next.GetTaskForCharacter(attacker));
        // The message lists the errors when it fails.
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }
}
