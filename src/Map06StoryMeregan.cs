/*
 * Runs a one-time recruitment scene when this trigger's hotspot becomes Secured and AlreadyPlayed
 * does not report true. The Meregan character state is created first, so its FaceTexture can
 * appear in the closing report. It is added to the hotspot only after every dialog screen has been
 * queued. Three lines of the conversation involve Uriel and appear only when GameState finds a
 * character of that type. The scene also adds 50 to current food, all while the scope on this
 * hotspot is still open.
 */
using IxveVel.Public;

public class Map06StoryMeregan : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        // Any change into a state other than Secured returns here, before AlreadyPlayed is asked.
        if (newState != HotspotState.Secured)
        // Not interesting.
            return;

        if (AlreadyPlayed())
        // Already done.
            return;

        // Created before any dialog so the final report can use newChar.FaceTexture; the character
        // is not placed anywhere until AddPerson near the end.
        ICharacterState newChar = GameState.Instance.CreateCharacter(new MereganCharacter());

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            // Narration screen with no portraits.
            new CinematicDialogScreen(Text.Get("Map06StoryMeregan010")).ShowLastOne();

            CinematicDialogScreen dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan020"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan030"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map06StoryMeregan040")).ShowWithNext();
            // Each of the three Uriel screens repeats the same FindCharacterByType check. When the
            // check returns null, that screen is skipped and the conversation goes on to
            // Meregan050.
            if (GameState.Instance.FindCharacterByType(typeof(UrielCharacter)) != null)
            {
                dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan045"))
                {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(UrielCharacter),
                };
                dialog.LeftImage.GrayedOut = true;
                dialog.ShowWithNext();
            }
            if (GameState.Instance.FindCharacterByType(typeof(UrielCharacter)) != null)
            {
                dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan046"))
                {
                    LeftImage = typeof(MereganCharacter),
                    RightImage = typeof(UrielCharacter),
                };
                dialog.RightImage.GrayedOut = true;
                dialog.ShowWithNext();
            }
            if (GameState.Instance.FindCharacterByType(typeof(UrielCharacter)) != null)
            {
                dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan047"))
                {
                    LeftImage = typeof(MereganCharacter),
                    RightImage = typeof(UrielCharacter),
                };
                dialog.LeftImage.GrayedOut = true;
                dialog.ShowWithNext();
            }


            // From here on Meregan stays as the left portrait, while the right one changes between
            // Micah, Cecaelia and Leoric.
            new CinematicDialogScreen(Text.Get("Map06StoryMeregan050"))
            {
                LeftImage = typeof(MereganCharacter),
            }.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan060"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(MicahCharacter),
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan070"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan080"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan090"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(CecaeliaCharacter),
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan100"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(LeoricCharacter),
            };
            dialog.RightImage.GrayedOut = true;
            dialog.ShowWithNext();

            dialog = new CinematicDialogScreen(Text.Get("Map06StoryMeregan110"))
            {
                LeftImage = typeof(MereganCharacter),
                RightImage = typeof(MicahCharacter),
            };
            dialog.LeftImage.GrayedOut = true;
            dialog.ShowWithNext();

            // This ForceStop report shows the new character's face texture and closes the chain
            // with ShowLastOne.
            new ReportDialogScreen(Text.Get("Map06StoryMeregan120"))
            {
                LeftImage = newChar.FaceTexture,
                ForceStop = true,
            }.ShowLastOne();

            // Places the character created above at this trigger's hotspot, passing 8 as the third
            // argument, only after the report has been queued.
            GameState.Instance.AddPerson(newChar, GetHotspot(), 8);

            // Adds 50 to current food as part of the same one-time scene.
            GameState.Instance.ModifyCurrentFood(50);
        }
    }
}
