/*
 * Two-screen encounter: an intro cinematic, then a choice screen whose two options each queue a
 * report and change shared game resources through GameState. Option one adds food; option two
 * costs a little food and grants leadership.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationCellar : BaseRandomEvent, IRandomEvent
{
    public const int FoodGained = 12;
    public const int MaxFoodToLose = 2;
    
    public const int LeadershipGained = 8;

    public ExplorationCellar()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
        new CinematicDialogScreen(Text.Get("ExplorationCellar010"), character) {
            LeftImage = character.FullBodyTexture
        }.ShowWithNext();
        
        CinematicDialogScreen cinematicDialogScreen = new CinematicDialogScreen(Text.Get("ExplorationCellar015"), character);
        cinematicDialogScreen.LeftImage = character.FullBodyTexture;
        cinematicDialogScreen.RightImage = "Characters/MaleWorkerBody";
        cinematicDialogScreen.LeftImage.GrayedOut = true;
        // Exactly two options; indexes 0 and 1 are both filled below before the screen is shown.
        cinematicDialogScreen.Options = new DialogOption[2];
        cinematicDialogScreen.Options[0] = default(DialogOption);
        cinematicDialogScreen.Options[0].Caption = Text.Get("ExplorationCellar020");
        // The first choice adds a flat 12 food, with no upper cap checked here.
        cinematicDialogScreen.Options[0].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationCellar025"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();

            GameState.Instance.ModifyCurrentFood(FoodGained);
        };
        cinematicDialogScreen.Options[1] = default(DialogOption);
        cinematicDialogScreen.Options[1].Caption = Text.Get("ExplorationCellar030");
        cinematicDialogScreen.Options[1].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationCellar035"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            // The loss is capped by what is held: with 1 food, min(1, 2) = 1 is taken; with 0 food
            // nothing is removed, but the leadership is still granted.
            int foodToLose = Mathf.Min(GameState.Instance.CurrentFoodDisplay, MaxFoodToLose);
            if (foodToLose > 0)
            {
                GameState.Instance.ModifyCurrentFood(-foodToLose);
            }
            GameState.Instance.ModifyCurrentLeadership(LeadershipGained);
        };
        cinematicDialogScreen.Show();
    }
}
