using IxveVel.Public;

/// <summary>
/// <para>
/// Crea un trigger her? per desbloquejar i mostrar la escena dels pressupostos
/// que trigda la Cecaelia a la 1a part.
/// </para>
/// <para>
/// Aquest trigger s'ha de mostrar quan es troba aquest Hotspot.
/// </para>
/// </summary>
public class Map03StoryPressure : BaseTrigger
{
    /// <summary>
    /// Acts only on the change into Secured, and only if not already played.
    /// </summary>
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (newState != HotspotState.Secured)
            return;
        if (AlreadyPlayed())
            return;

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            // The first screen is narration with no portraits.
            var dialog1 = new CinematicDialogScreen(Text.Get("Map03StoryPressure010"));
            dialog1.ShowWithNext();

            var dialog2 = new CinematicDialogScreen(Text.Get("Map03StoryPressure020"));
            dialog2.LeftImage = "Characters/MaleCombatBody01";
            dialog2.RightImage = typeof(CecaeliaCharacter);
            // Set after RightImage is assigned, because it acts on the image just assigned.
            dialog2.RightImage.GrayedOut = true;
            dialog2.ShowWithNext();

            var dialog3 = new CinematicDialogScreen(Text.Get("Map03StoryPressure030"));
            dialog3.LeftImage = "Characters/MaleCombatBody01";
            dialog3.RightImage = typeof(CecaeliaCharacter);
            dialog3.LeftImage.GrayedOut = true;
            dialog3.ShowWithNext();

            // A ForceStop report closes the chain.
            var dialog4 = new ReportDialogScreen(Text.Get("Map03StoryPressure040"));
            dialog4.ReportImage = "ReportTokens/ExclamationMarkIcon";
            dialog4.ForceStop = true;
            dialog4.ShowLastOne();
        }
    }
}
