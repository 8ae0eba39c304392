/*
 * Intro cinematic followed by a two-option choice that repairs the explored location's sector HP.
 * The first option restores up to 15 sector HP and costs up to 4 leadership; the second restores
 * up to 30 with no cost. Both clamp against the room left below the maximum, and the leadership
 * loss clamps against what is held.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationFortress : BaseRandomEvent, IRandomEvent
{
    public const int NumberOfFortificationPointsToGain1 = 15;
    public const int NumberOfFortificationPointsToGain2 = 30;
    
    public const int MaxLeadershipPointsToLose = 4;

    public ExplorationFortress()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        new CinematicDialogScreen(Text.Get("ExplorationFortress010"), character) {
            LeftImage = character.FullBodyTexture
        }.ShowWithNext();
        
        CinematicDialogScreen cinematicDialogScreen = new CinematicDialogScreen(Text.Get("ExplorationFortress015"), character);
        cinematicDialogScreen.LeftImage = character.FullBodyTexture;
        cinematicDialogScreen.RightImage = "Characters/FemaleCombatBody03";
        cinematicDialogScreen.LeftImage.GrayedOut = true;
        cinematicDialogScreen.Options = new DialogOption[2];
        cinematicDialogScreen.Options[0] = default(DialogOption);
        cinematicDialogScreen.Options[0].Caption = Text.Get("ExplorationFortress020");
        cinematicDialogScreen.Options[0].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationFortress025"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();

            // Room left below the maximum: Max 100 and Current 90 give 10, so min(15, 10) = 10 is
            // added and the sector ends full; a full sector gives 0 and the add is skipped.
            int sectorHPRoomLeft = location.MaxSectorHP - location.CurrentSectorHP;
            int pointsToGain = Mathf.Min(NumberOfFortificationPointsToGain1, sectorHPRoomLeft);
            if (pointsToGain > 0)
            {
                location.CurrentSectorHP += pointsToGain;
            }
            // The leadership loss is limited to what is held, so this step cannot push it
            // negative; with 3 leadership only 3 is taken.
            int leadershipToLose = Mathf.Min(GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
            if (leadershipToLose > 0)
            {
                GameState.Instance.ModifyCurrentLeadership(-leadershipToLose);
            }
        };
        cinematicDialogScreen.Options[1] = default(DialogOption);
        cinematicDialogScreen.Options[1].Caption = Text.Get("ExplorationFortress030");
        cinematicDialogScreen.Options[1].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationFortress035"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            int sectorHPRoomLeft = location.MaxSectorHP - location.CurrentSectorHP;
            // Same clamp with the larger amount: Current 50 of Max 100 gives min(30, 50) = 30.
            int pointsToGain = Mathf.Min(NumberOfFortificationPointsToGain2, sectorHPRoomLeft);
            if (pointsToGain > 0)
            {
                location.CurrentSectorHP += pointsToGain;
            }
        };
        cinematicDialogScreen.ShowLastOne();
    }
}
