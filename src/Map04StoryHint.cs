using IxveVel.Public;

/// <summary>
/// <para>
/// Crea un trigger per mostrar la escena amb al conversa del Micah i la narradora,
/// parlant de la necesitat d'anar darrera Leric i no enbocar-se a la gran covita.
/// </para>
/// <para>
/// Aquest trigger s'ha de mostrar quan es troba aquest Hotspot.
/// </para>
/// </summary>
public class Map04StoryHint : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        // Skipped entirely unless the old-man quest is enabled. This is checked before the state
        // and AlreadyPlayed.
        if (!GameState.Instance.IsOldManQuestEnabled)
            return;
        if (newState != HotspotState.Secured)
            return;
        if (AlreadyPlayed())
            return;

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            var dialog1 = new CinematicDialogScreen(Text.Get("Map04StoryHint010"));
            // Leoric speaks first, then faces Cecaelia. Micah takes the left side from the third
            // screen.
            dialog1.LeftImage = typeof(LeoricCharacter);
            dialog1.ShowWithNext();

            var dialog2 = new CinematicDialogScreen(Text.Get("Map04StoryHint020"));
            dialog2.LeftImage = typeof(LeoricCharacter);
            dialog2.RightImage = typeof(CecaeliaCharacter);
            dialog2.LeftImage.GrayedOut = true;
            dialog2.ShowWithNext();

            var dialog3 = new CinematicDialogScreen(Text.Get("Map04StoryHint030"));
            dialog3.LeftImage = typeof(MicahCharacter);
            dialog3.RightImage = typeof(CecaeliaCharacter);
            dialog3.RightImage.GrayedOut = true;
            dialog3.ShowWithNext();

            var dialog4 = new CinematicDialogScreen(Text.Get("Map04StoryHint040"));
            dialog4.LeftImage = typeof(MicahCharacter);
            dialog4.RightImage = typeof(CecaeliaCharacter);
            dialog4.LeftImage.GrayedOut = true;
            // Closes the chain with a dialog screen rather than a report.
            dialog4.ShowLastOne();
        }
    }
}
