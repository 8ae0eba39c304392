/*
 * Plays the closing narrative of map 4 and then opens the victory screen. Show is static and uses
 * no trigger state such as GetHotspot or AlreadyPlayed, so callers outside the map run it
 * directly. It looks up the sector by name, unfogs and zooms on it, and chains eighteen cinematic
 * dialogs. Only the last one ends the chain, and its SpecialEndAction shows the victory screen.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;

/// <summary>
/// Story per tancar el mapa 4 i mostrar la pantalla de victoria.
/// Aquesta story no te un trigger al propi mapa, es demana mostrar
/// aquesta narrativa des de fora.
/// </summary>
public class Map04StoryEnding : BaseTrigger
{
    /// <summary>
    /// There is no once-only guard inside, so each call plays the whole sequence again.
    /// </summary>
    public static void Show()
    {
        // The sector is found by a literal lower-case name, the same form as "sector19" in
        // Map04InitTrigger. Renaming the sector on the map requires changing this string.
        var hotspot = HotspotFinder.Find("sector43");

        using (new UnfogSectorAndZoomScope(hotspot))
        {
            var dialog1 = new CinematicDialogScreen(Text.Get("Map04StoryEnding010"));
            dialog1.ShowWithNext();

            var dialog2 = new CinematicDialogScreen(Text.Get("Map04StoryEnding020"));
            // Portraits here are mostly resource path strings rather than character types;
            // LeftImage and RightImage accept both forms in this file.
            dialog2.LeftImage = "Characters/EnemyLord";
            dialog2.ShowWithNext();

            var dialog3 = new CinematicDialogScreen(Text.Get("Map04StoryEnding030"));
            dialog3.LeftImage = "Characters/EnemyLord";
            dialog3.RightImage = typeof(CecaeliaCharacter);
            dialog3.LeftImage.GrayedOut = true;
            dialog3.ShowWithNext();

            var dialog4 = new CinematicDialogScreen(Text.Get("Map04StoryEnding040"));
            dialog4.LeftImage = "Characters/EnemyLord";
            dialog4.RightImage = typeof(CecaeliaCharacter);
            dialog4.RightImage.GrayedOut = true;
            dialog4.ShowWithNext();

            var dialog5 = new CinematicDialogScreen(Text.Get("Map04StoryEnding050"));
            dialog5.LeftImage = "Characters/EnemyLord";
            // From dialog5 onward Cecaelia switches to her sad body image, and from dialog6 the
            // lord uses the evil variant. The greyed side keeps alternating: odd dialogs grey the
            // left, even ones the right.
            dialog5.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog5.LeftImage.GrayedOut = true;
            dialog5.ShowWithNext();

            var dialog6 = new CinematicDialogScreen(Text.Get("Map04StoryEnding060"));
            dialog6.LeftImage = "Characters/Sad/EnemyLord_evil";
            dialog6.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog6.RightImage.GrayedOut = true;
            dialog6.ShowWithNext();

            var dialog7 = new CinematicDialogScreen(Text.Get("Map04StoryEnding070"));
            dialog7.LeftImage = "Characters/Sad/EnemyLord_evil";
            dialog7.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog7.LeftImage.GrayedOut = true;
            dialog7.ShowWithNext();

            var dialog8 = new CinematicDialogScreen(Text.Get("Map04StoryEnding080"));
            // Leoric's sad portrait briefly takes the left slot for this line, and the evil lord
            // returns in dialog9.
            dialog8.LeftImage = "Characters/Sad/LeoricBodySad";
            dialog8.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog8.RightImage.GrayedOut = true;
            dialog8.ShowWithNext();

            var dialog9 = new CinematicDialogScreen(Text.Get("Map04StoryEnding090"));
            dialog9.LeftImage = "Characters/Sad/EnemyLord_evil";
            dialog9.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog9.RightImage.GrayedOut = true;
            dialog9.ShowWithNext();

            var dialog10 = new CinematicDialogScreen(Text.Get("Map04StoryEnding100"));
            dialog10.LeftImage = "Characters/Sad/EnemyLord_evil";
            dialog10.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog10.LeftImage.GrayedOut = true;
            dialog10.ShowWithNext();

            var dialog11 = new CinematicDialogScreen(Text.Get("Map04StoryEnding110"));
            // Micah's sad portrait interjects on the left in dialog11 before the lord speaks again
            // in dialog12.
            dialog11.LeftImage = "Characters/Sad/MicahBodySad";
            dialog11.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog11.RightImage.GrayedOut = true;
            dialog11.ShowWithNext();

            var dialog12 = new CinematicDialogScreen(Text.Get("Map04StoryEnding120"));
            dialog12.LeftImage = "Characters/Sad/EnemyLord_evil";
            dialog12.RightImage = "Characters/Sad/CecaeliaBodySad";
            dialog12.RightImage.GrayedOut = true;
            dialog12.ShowWithNext();

            //A partir d'aqui canvia la disposicio
            var dialog13 = new CinematicDialogScreen(Text.Get("Map04StoryEnding130"));
            // No portraits are set, so this line shows text only. Dialog15 does the same.
            dialog13.ShowWithNext();

            var dialog14 = new CinematicDialogScreen(Text.Get("Map04StoryEnding140"));
            dialog14.LeftImage = "Characters/Sad/LeoricBodySad";
            dialog14.ShowWithNext();

            var dialog15 = new CinematicDialogScreen(Text.Get("Map04StoryEnding150"));
            dialog15.ShowWithNext();

            var dialog16 = new CinematicDialogScreen(Text.Get("Map04StoryEnding160"));
            dialog16.LeftImage = "Characters/Sad/CecaeliaBodySad";
            dialog16.ShowWithNext();

            // Cecaelia moves to the left slot here and is greyed while Micah is on the right,
            // which reverses her side from dialog3–12.
            var dialog17 = new CinematicDialogScreen(Text.Get("Map04StoryEnding170"));
            dialog17.LeftImage = "Characters/Sad/CecaeliaBodySad";
            dialog17.RightImage = "Characters/Sad/MicahBodySad";
            dialog17.LeftImage.GrayedOut = true;
            dialog17.ShowWithNext();

            // This dialog uses a character type for Leoric instead of the sad path used in dialog8
            // and dialog14.
            var nextWork = new CinematicDialogScreen(Text.Get("Map04StoryEnding180"));
            nextWork.LeftImage = typeof(LeoricCharacter);
            // The callback is attached before ShowLastOne so that it is already set when the final
            // dialog is shown. The victory screen is opened only from this action.
            nextWork.SpecialEndAction = () =>
            {
                // Arribem al final del joc, mostrem la pantalla de victoria
                NGUIVictoryScreen.Instance.ShowVictoryScreen();
            };
            // ShowLastOne closes the chain opened by the seventeen ShowWithNext calls above.
            nextWork.ShowLastOne();
        }
    }
}
