/*
 * Intro cinematic, then a choice that either heals the exploring character or trades some of its
 * HP for food. The first option heals up to 5 HP, capped at the Combat stat; the second removes 2
 * HP and adds 3 food. CanTrigger admits only characters who are both below Combat and above 2 HP,
 * so the heal is positive and the loss leaves at least 1 HP.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationWard : BaseRandomEvent, IRandomEvent
{
    public const int MaxNumberOfHPToHeal = 5;
    public const int NumberOfHPToLose = 2;
    
    public const int FoodGained = 3;

    public ExplorationWard()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        new CinematicDialogScreen(Text.Get("ExplorationWard010"), character) {
            LeftImage = character.FullBodyTexture
        }.ShowWithNext();
        
        CinematicDialogScreen cinematicDialogScreen = new CinematicDialogScreen(Text.Get("ExplorationWard015"), character);
        cinematicDialogScreen.LeftImage = character.FullBodyTexture;
        cinematicDialogScreen.RightImage = "Characters/FemaleAcademicBody";
        cinematicDialogScreen.LeftImage.GrayedOut = true;
        cinematicDialogScreen.Options = new DialogOption[2];
        cinematicDialogScreen.Options[0] = default(DialogOption);
        cinematicDialogScreen.Options[0].Caption = Text.Get("ExplorationWard020");
        cinematicDialogScreen.Options[0].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationWard025"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            // Combat 10 and HP 3 give 7 missing, min(5, 7) = 5, so HP ends at 8.
            int numberOfHPToHeal = character.Stats.Combat - character.CurrentHP;
            numberOfHPToHeal = Mathf.Min(MaxNumberOfHPToHeal, numberOfHPToHeal);
            character.ModifyHPs(numberOfHPToHeal);
        };
        cinematicDialogScreen.Options[1] = default(DialogOption);
        cinematicDialogScreen.Options[1].Caption = Text.Get("ExplorationWard030");
        cinematicDialogScreen.Options[1].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationWard035"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            // CanTrigger's HP > 2 check means this leaves at least 1 HP: HP 3 ends at 1.
            character.ModifyHPs(-NumberOfHPToLose);
            GameState.Instance.ModifyCurrentFood(FoodGained);
        };
        cinematicDialogScreen.ShowLastOne();
    }
    
    public override bool CanTrigger(ICharacterState character)
    {
        // Both bounds apply: HP 2 fails even when wounded, and a character already at its Combat
        // value fails too.
        return character.CurrentHP < character.Stats.Combat && character.CurrentHP > NumberOfHPToLose;
    }
}
