using IxveVel.Public;

/// <summary>
/// Fem aparèixer un nou enemic cada X torns
/// </summary>
public class Map03TestSpawningTrigger : BaseTrigger
{
    /// <summary>
    /// With these values, turns 4, 8, 12 and so on each spawn one monster.
    /// </summary>
    private const int SpawnEveryXTurns = 4;
    private const int GracePeriod = 0;
    private const int NumberOfEnemiesToSpawn = 1;

    public override void OnNewTurnStart()
    {
        // With GracePeriod 0 this skips only turn 0 and below.
        if (GameState.Instance.CurrentTurn <= GracePeriod)
        {
            // En aquests primers torns no hi ha spawneig
            return;
        }
        
        // GracePeriod shifts the cycle. With 0 it is CurrentTurn % 4. With 2, (t + 2) % 4 == 0
        // gives turns 2, 6 and 10, and turn 2 is already cut by the check above.
        if ((GameState.Instance.CurrentTurn + GracePeriod) % SpawnEveryXTurns != 0)
        {
            // No toca que aparegui ningu
            return;
        }

        // Built before the branch because the else report needs the same monster instance.
        var monster = new SuperBreachMonsterMap3();
        var monstersToSpawn = new MonstersBag();
        monstersToSpawn.AddMonster(monster, NumberOfEnemiesToSpawn);

        // The first spawn while this hotspot is Secured and not yet played shows the explanation
        // at Sector 01. Every other spawn gets the SuperBreach report instead.
        if (GetHotspot().State == HotspotState.Secured && !AlreadyPlayed())
        {
            // Aquest trigger no ha aparegut mai, hem de posar l'inici de l'explicació de la seva mecanica
            // Finestra emergent ala Demeryon
            var hotspotFirst = HotspotFinder.Find("Sector 01");
            using (new UnfogSectorAndZoomScope(hotspotFirst))
            {
                var dialog1 = new CinematicDialogScreen(Text.Get("Map03StoryDemeryon010"));
                dialog1.LeftImage = typeof(CecaeliaCharacter);
                dialog1.ShowWithNext();

                var dialog2 = new CinematicDialogScreen(Text.Get("Map03StoryDemeryon020"));
                dialog2.LeftImage = typeof(MicahCharacter);
                dialog2.ShowWithNext();

                var dialog3 = new CinematicDialogScreen(Text.Get("Map03StoryDemeryon030"));
                dialog3.LeftImage = typeof(MicahCharacter);
                dialog3.RightImage = typeof(LeoricCharacter);
                dialog3.LeftImage.GrayedOut = true;
                dialog3.ShowWithNext();

                var dialog4 = new CinematicDialogScreen(Text.Get("Map03StoryDemeryon040"));
                dialog4.LeftImage = typeof(MicahCharacter);
                dialog4.RightImage = typeof(LeoricCharacter);
                dialog4.RightImage.GrayedOut = true;
                dialog4.ShowWithNext();

                var dialog5 = new CinematicDialogScreen(Text.Get("Map03StoryDemeryon050"));
                dialog5.LeftImage = typeof(MicahCharacter);
                dialog5.RightImage = typeof(LeoricCharacter);
                dialog5.LeftImage.GrayedOut = true;
                dialog5.ShowWithNext();

                var dialog6 = new CinematicDialogScreen(Text.Get("Map03StoryDemeryon060"));
                dialog6.LeftImage = typeof(CecaeliaCharacter);
                dialog6.ShowWithNext();

                var dialog7 = new ReportDialogScreen(Text.Get("Map03StoryDemeryon070"));
                dialog7.ReportImage = "ReportTokens/ExclamationMarkIcon";
                // No ForceStop, unlike most closing reports in these triggers.
                dialog7.ShowLastOne();
            }
        }
        else
        {
            // Com que no fem un event, si o si, el report aqui amb la utilitat
            SuperBreachEvent.SuperBreachEventReport(monster);
        }

        // Runs in both branches, after the dialog or report has been issued.
        GetHotspot().SpawnNewEnemies(monstersToSpawn);
    }
}
