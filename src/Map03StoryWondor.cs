/*
 * Plays Wondor's recruitment scene and then adds Wondor to the party. When the hotspot changes to
 * Secured and AlreadyPlayed does not report true, it zooms onto the trigger's hotspot and chains
 * twelve cinematic dialogs with ShowWithNext. A report dialog with ForceStop closes the chain
 * through ShowLastOne. Still inside the same scope, Wondor is then created and added to this
 * hotspot with 4 as the level argument, and current leadership goes up by 25.
 */
using IxveVel.Public;

/// <summary>
/// <para>
/// Crea un trigger her? per desbloquejar i mostrar la escena que desbloqueja
/// el personal?le Wondor.
/// </para>
/// <para>
/// Aquest trigger es mostra sempre al principi del joc.
/// </para>
/// </summary>
public class Map03StoryWondor : BaseTrigger
{
    /// <summary>
    /// Returns a constant, so every instance reports itself as global no matter the hotspot or the
    /// game state.
    /// </summary>
    protected override bool IsGlobalTrigger
    {
        get
        {
            // Aquesta Story es l'inici de la missio i es mostra sempre
            return true;
        }
    }

    /// <summary>
    /// Only newState is read, so a change into Secured from any earlier state starts the scene;
    /// oldState plays no part.
    /// </summary>
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        // Any change to a state other than Secured leaves without side effects, so the scene and
        // the character reward wait for the secure transition.
        if (newState != HotspotState.Secured)
            return;
        // AlreadyPlayed is only checked once the state test has passed, so other state changes
        // never reach it.
        if (AlreadyPlayed())
            return;

        // The scope covers both the dialogs and the AddPerson and ModifyCurrentLeadership calls
        // below, so those also run while the sector is unfogged and zoomed.
        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            // The opening line shows only a left portrait of Micah, with no right image and
            // nothing greyed out.
            var dialog1 = new CinematicDialogScreen(Text.Get("Map03StoryWondor010"));
            dialog1.LeftImage = typeof(MicahCharacter);
            dialog1.ShowWithNext();

            // The key suffix 015 sits between 010 and 020, so this line was slotted in between
            // them. No image is set, so it shows text alone.
            var dialog15 = new CinematicDialogScreen(Text.Get("Map03StoryWondor015"));
            dialog15.ShowWithNext();

            var dialog2 = new CinematicDialogScreen(Text.Get("Map03StoryWondor020"));
            dialog2.LeftImage = typeof(WondorCharacter);
            dialog2.ShowWithNext();

            // From here each pair of lines shares two portraits and alternates which side is
            // greyed. Odd-numbered dialogs grey the left side and even-numbered ones grey the
            // right, e.g. dialog3 greys Wondor and dialog4 greys Cecaelia.
            var dialog3 = new CinematicDialogScreen(Text.Get("Map03StoryWondor030"));
            dialog3.LeftImage = typeof(WondorCharacter);
            dialog3.RightImage = typeof(CecaeliaCharacter);
            dialog3.LeftImage.GrayedOut = true;
            dialog3.ShowWithNext();

            var dialog4 = new CinematicDialogScreen(Text.Get("Map03StoryWondor040"));
            dialog4.LeftImage = typeof(WondorCharacter);
            dialog4.RightImage = typeof(CecaeliaCharacter);
            dialog4.RightImage.GrayedOut = true;
            dialog4.ShowWithNext();

            var dialog5 = new CinematicDialogScreen(Text.Get("Map03StoryWondor050"));
            dialog5.LeftImage = typeof(WondorCharacter);
            // The right speaker changes to Leoric for dialogs 5 and 6, returns to Cecaelia for 7
            // through 10, and becomes Micah for 11 and 12.
            dialog5.RightImage = typeof(LeoricCharacter);
            dialog5.LeftImage.GrayedOut = true;
            dialog5.ShowWithNext();

            var dialog6 = new CinematicDialogScreen(Text.Get("Map03StoryWondor060"));
            dialog6.LeftImage = typeof(WondorCharacter);
            dialog6.RightImage = typeof(LeoricCharacter);
            dialog6.RightImage.GrayedOut = true;
            dialog6.ShowWithNext();

            var dialog7 = new CinematicDialogScreen(Text.Get("Map03StoryWondor070"));
            dialog7.LeftImage = typeof(WondorCharacter);
            dialog7.RightImage = typeof(CecaeliaCharacter);
            dialog7.LeftImage.GrayedOut = true;
            dialog7.ShowWithNext();

            var dialog8 = new CinematicDialogScreen(Text.Get("Map03StoryWondor080"));
            dialog8.LeftImage = typeof(WondorCharacter);
            dialog8.RightImage = typeof(CecaeliaCharacter);
            dialog8.RightImage.GrayedOut = true;
            dialog8.ShowWithNext();

            var dialog9 = new CinematicDialogScreen(Text.Get("Map03StoryWondor090"));
            dialog9.LeftImage = typeof(WondorCharacter);
            dialog9.RightImage = typeof(CecaeliaCharacter);
            dialog9.LeftImage.GrayedOut = true;
            dialog9.ShowWithNext();

            var dialog10 = new CinematicDialogScreen(Text.Get("Map03StoryWondor100"));
            dialog10.LeftImage = typeof(WondorCharacter);
            dialog10.RightImage = typeof(CecaeliaCharacter);
            dialog10.RightImage.GrayedOut = true;
            dialog10.ShowWithNext();

            var dialog11 = new CinematicDialogScreen(Text.Get("Map03StoryWondor110"));
            dialog11.LeftImage = typeof(WondorCharacter);
            dialog11.RightImage = typeof(MicahCharacter);
            dialog11.LeftImage.GrayedOut = true;
            dialog11.ShowWithNext();

            var dialog12 = new CinematicDialogScreen(Text.Get("Map03StoryWondor120"));
            dialog12.LeftImage = typeof(WondorCharacter);
            dialog12.RightImage = typeof(MicahCharacter);
            dialog12.RightImage.GrayedOut = true;
            dialog12.ShowWithNext();

            // The report uses a token image path instead of a character type. ForceStop is set
            // before showing, and ShowLastOne ends the chain that the earlier ShowWithNext calls
            // kept open.
            var dialog13 = new ReportDialogScreen(Text.Get("Map03StoryWondor130"));
            dialog13.ReportImage = "Characters/Tokens/TokenWondor";
            dialog13.ForceStop = true;
            dialog13.ShowLastOne();

            // Afegim la Wondor
            GameState.Instance.AddPerson(GameState.Instance.CreateCharacter(new WondorCharacter()), GetHotspot(), 4);

            //Per comptar ja tens la Wondor amb tu
            GameState.Instance.ModifyCurrentLeadership(25);
        }
    }
}
