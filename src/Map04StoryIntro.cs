/*
 * Plays the map 4 intro at the start of a turn, once AlreadyPlayed no longer holds it back. Six
 * cinematic dialogs play while zoomed on the trigger's hotspot. Two report dialogs follow, each in
 * its own scope, first on sector19, where Map04InitTrigger places the mechanics, and then on
 * sector44. Only the last report uses ShowLastOne, so all eight screens form a single chain across
 * the three scopes.
 */
using IxveVel.Public;

/// <summary>
/// <para>
/// Crea un trigger per mostrar la escena amb al conversa del Micah i la narradora
/// parlant de l'atac a sector 40. Mostra el sector adequat.
/// </para>
/// <para>
/// Aquest trigger es mostra sempre al principi del joc.
/// </para>
/// </summary>
public class Map04StoryIntro : BaseTrigger
{
    /// <summary>
    /// The turn argument is ignored, so the only gate is AlreadyPlayed and the sequence can start
    /// on any turn.
    /// </summary>
    public override void OnNewTurnStart(int turn)
    {
        if (AlreadyPlayed())
            return;

        // This first scope closes after dialog6, which still calls ShowWithNext, so the chain
        // carries on into the next zoom.
        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            var dialog1 = new CinematicDialogScreen(Text.Get("Map04StoryIntro010"));
            dialog1.LeftImage = typeof(CecaeliaCharacter);
            dialog1.ShowWithNext();

            var dialog2 = new CinematicDialogScreen(Text.Get("Map04StoryIntro020"));
            dialog2.LeftImage = typeof(CecaeliaCharacter);
            // The other speaker is a plain worker shown through a resource path, since it has no
            // character type.
            dialog2.RightImage = "Characters/FemaleWorkerBody";
            dialog2.LeftImage.GrayedOut = true;
            dialog2.ShowWithNext();

            var dialog3 = new CinematicDialogScreen(Text.Get("Map04StoryIntro030"));
            dialog3.LeftImage = typeof(MicahCharacter);
            dialog3.RightImage = "Characters/FemaleWorkerBody";
            dialog3.RightImage.GrayedOut = true;
            dialog3.ShowWithNext();

            var dialog4 = new CinematicDialogScreen(Text.Get("Map04StoryIntro040"));
            dialog4.LeftImage = typeof(MicahCharacter);
            dialog4.RightImage = "Characters/FemaleWorkerBody";
            dialog4.LeftImage.GrayedOut = true;
            dialog4.ShowWithNext();

            var dialog5 = new CinematicDialogScreen(Text.Get("Map04StoryIntro050"));
            dialog5.LeftImage = typeof(LeoricCharacter);
            dialog5.RightImage = "Characters/FemaleWorkerBody";
            dialog5.RightImage.GrayedOut = true;
            dialog5.ShowWithNext();

            var dialog6 = new CinematicDialogScreen(Text.Get("Map04StoryIntro060"));
            dialog6.LeftImage = typeof(CecaeliaCharacter);
            dialog6.ShowWithNext();
        }

        // Each report gets its own scope so that the camera moves from sector to sector. The
        // sector names must match the map's lower-case naming.
        var hotspotReport = HotspotFinder.Find("sector19");
        using (new UnfogSectorAndZoomScope(hotspotReport))
        {
            var dialog7 = new ReportDialogScreen(Text.Get("Map04StoryIntro070"));
            dialog7.ReportImage = "ReportTokens/ExclamationMarkIcon";
            dialog7.ForceStop = true;
            // ForceStop is set on both reports, but only the second one ends the chain.
            dialog7.ShowWithNext();
        }

        var hotspotReport2 = HotspotFinder.Find("sector44");
        using (new UnfogSectorAndZoomScope(hotspotReport2))
        {
            var dialog8 = new ReportDialogScreen(Text.Get("Map04StoryIntro080"));
            dialog8.ReportImage = "ReportTokens/ExclamationMarkIcon";
            dialog8.ForceStop = true;
            // ShowLastOne here closes the chain started by dialog1.
            dialog8.ShowLastOne();
        }
    }
}
