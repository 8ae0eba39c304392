/*
 * Plays a one-off cat encounter the first time its hotspot becomes Secured, ends it with a yes/no
 * choice, and stores the turn it happened under a GameState data key.
 * ShouldStartDistributingCatItems reads that stored turn back, so on level 01 cat items start only
 * after the encounter has played. The tutorial level never gets them, and every other level always
 * does. GeneralConfig.DisableCatEvents turns off both the encounter and the item gate.
 */
using IxveVel.Public;
using UnityEngine;


public class Map01StoryBurrito : BaseTrigger
{

    /// <summary>
    /// GameState data key read by the getter and written by the setter of TurnAtWichWeFoundTheCat.
    /// </summary>
    private const string TURN_AT_WHICH_WE_FOUND_THE_CAT = "Map1TurnAtWhichWeFoundTheCat";

    public static bool ShouldStartDistributingCatItems
    {
        get
        {
            if (GeneralConfig.DisableCatEvents) return false;

            switch (GameState.Instance.CurrentMapLevel)
            {
                case MapLevels.Level00_Tutorial:
                    return false;
                case MapLevels.Level01:
                    // Strictly less than: a cat found on turn 7 gives false on turn 7 and true
                    // from turn 8 on. Before the encounter the 99999 default keeps this false.
                    return TurnAtWichWeFoundTheCat < GameState.Instance.CurrentTurn;
                default:
                    return true;
            }
        }
    }

    private static int TurnAtWichWeFoundTheCat
    {
        // The cast expects the stored value to be an int, which is what the setter writes.
        get { return (int)GameState.Instance.GetData(TURN_AT_WHICH_WE_FOUND_THE_CAT, 99999); }
        set { GameState.Instance.StoreData(TURN_AT_WHICH_WE_FOUND_THE_CAT, value); }
    }

    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
        if (GeneralConfig.DisableCatEvents) return;
        if (newState != HotspotState.Secured) return;
        // All guards run before anything is shown, so a disabled, non-Secured or already played
        // trigger leaves the stored turn untouched.
        if (AlreadyPlayed()) return;

        using (new UnfogSectorAndZoomScope(GetHotspot()))
        {
            new CinematicDialogScreen(Text.Get("Map01StoryBurrito010")).ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map01StoryBurrito020"))
            {
                LeftImage = "Characters/CatBody", 
                RightImage = typeof(MicahCharacter),
            }.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map01StoryBurrito030"))
            {
                LeftImage = "Characters/CatBody", 
                RightImage = typeof(LeoricCharacter),
            }.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map01StoryBurrito040"))
            {
                LeftImage = "Characters/CatBody", 
                RightImage = typeof(CecaeliaCharacter)
            }.ShowWithNext();

            new CinematicDialogScreen(Text.Get("Map01StoryBurrito050"))
            {
                LeftImage = "Characters/CatBody", 
                RightImage = typeof(LeoricCharacter)
            }.ShowWithNext();

            // This last screen uses Show rather than ShowWithNext; each option's Action closes the
            // chain with its own report through ShowLastOne.
            new CinematicDialogScreen(Text.Get("Map01StoryBurrito060"))
            {
                LeftImage = "Characters/CatBody",
                RightImage = typeof(MicahCharacter),
                Options = new DialogOption[]
                {
                    new DialogOption
                    {
                        Caption = Text.Get("LabelYes"),
                        Action = () => {
                            new ReportDialogScreen(Text.Get("Map01StoryBurrito070"))
                            { ReportImage = "Characters/Tokens/TokenCat" }
                            .ShowLastOne();
                        },
                    },
                    new DialogOption
                    {
                        Caption = Text.Get("LabelNo"),
                        Action = () => {
                            new ReportDialogScreen(Text.Get("Map01StoryBurrito080"))
                            { ReportImage = "Characters/Tokens/TokenCat" }
                            .ShowLastOne();
                        },
                    },
                },
            }.Show();
            
            // Runs whichever option is picked, because neither Action stores the turn itself.
            TurnAtWichWeFoundTheCat = GameState.Instance.CurrentTurn;
        }
    }
}
