/*
 * Intro cinematic, then a choice between healing the exploring character and taking scraps. The
 * first option heals up to 9 HP but never above the character's Combat stat; the second grants 15
 * scraps and costs up to 6 leadership. CanTrigger limits the event to characters below that Combat
 * value.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationMedic : BaseRandomEvent, IRandomEvent
{
    public const int MaxNumberOfHPToHeal = 9;
    
    public const int ScrapsGained = 15;
    
    public const int MaxLeadershipPointsToLose = 6;

    public ExplorationMedic()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        new CinematicDialogScreen(Text.Get("ExplorationMedic010"), character) {
            LeftImage = character.FullBodyTexture
        }.ShowWithNext();
        
        CinematicDialogScreen cinematicDialogScreen = new CinematicDialogScreen(Text.Get("ExplorationMedic015"), character);
        cinematicDialogScreen.LeftImage = character.FullBodyTexture;
        cinematicDialogScreen.RightImage = "Characters/MaleAcademicBody";
        cinematicDialogScreen.LeftImage.GrayedOut = true;
        cinematicDialogScreen.Options = new DialogOption[2];
        cinematicDialogScreen.Options[0] = default(DialogOption);
        cinematicDialogScreen.Options[0].Caption = Text.Get("ExplorationMedic020");
        cinematicDialogScreen.Options[0].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationMedic025"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            // Missing HP is measured against Stats.Combat, then capped: Combat 10 and HP 4 give 6,
            // min(9, 6) = 6, and HP ends at 10; Combat 15 and HP 2 give 13, capped to 9.
            int numberOfHPToHeal = character.Stats.Combat - character.CurrentHP;
            numberOfHPToHeal = Mathf.Min(MaxNumberOfHPToHeal, numberOfHPToHeal);
            character.ModifyHPs(numberOfHPToHeal);
        };
        cinematicDialogScreen.Options[1] = default(DialogOption);
        cinematicDialogScreen.Options[1].Caption = Text.Get("ExplorationMedic030");
        cinematicDialogScreen.Options[1].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationMedic035"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            GameState.Instance.ModifyCurrentScraps(ScrapsGained);
            // Scraps are added first; the leadership loss is then clamped to what is held, so 4
            // leadership loses 4, not 6.
            int leadershipToLose = Mathf.Min(GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
            if (leadershipToLose > 0)
            {
                GameState.Instance.ModifyCurrentLeadership(-leadershipToLose);
            }
        };
        cinematicDialogScreen.Show();
    }
    
    public override bool CanTrigger(ICharacterState character)
    {
        // Only a character below its Combat value qualifies, so the heal option has at least 1 HP
        // to restore.
        return character.CurrentHP < character.Stats.Combat;
    }
}
