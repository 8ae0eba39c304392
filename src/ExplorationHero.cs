/*
 * Intro cinematic, then a choice about a newly generated combatant character. The first option
 * adds 5 food and places the combatant at the explored location; the second leaves it out and
 * costs up to 4 leadership.
 */
using UnityEngine;

using IxveVel.Public;

public class ExplorationHero : BaseRandomEvent, IRandomEvent
{
	public const int FoodGained = 5;
	
    public const int MaxLeadershipPointsToLose = 4;

    public ExplorationHero()
    {
    }
    
    public override void Trigger(IHotspotState location, ICharacterState character)
    {
	    // Created before any screen is built, because its full-body texture is shown on the choice
	    // screen and its name goes into the first option's report; only the first option passes it
	    // to AddPerson.
	    ICharacterState newCombatant = GameState.Instance.CreateCharacter(new GenericCharacter(GenericCharacterArchetype.Combatant, 1));

        new CinematicDialogScreen(Text.Get("ExplorationHero010"), character) {
            LeftImage = character.FullBodyTexture
        }.ShowWithNext();
        
        CinematicDialogScreen cinematicDialogScreen = new CinematicDialogScreen(Text.Get("ExplorationHero015"), character);
        cinematicDialogScreen.LeftImage = character.FullBodyTexture;
        cinematicDialogScreen.RightImage = newCombatant.FullBodyTexture;
        cinematicDialogScreen.LeftImage.GrayedOut = true;
        cinematicDialogScreen.Options = new DialogOption[2];
        cinematicDialogScreen.Options[0] = default(DialogOption);
        cinematicDialogScreen.Options[0].Caption = Text.Get("ExplorationHero020");
        cinematicDialogScreen.Options[0].Action = delegate() {
            // The combatant's full name is translated here and passed as the text argument.
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationHero025", newCombatant.CharacterInfo.FullName.Translate()), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            // Food is added before the combatant joins; both happen only on this choice.
            GameState.Instance.ModifyCurrentFood(FoodGained);
            GameState.Instance.AddPerson(newCombatant, location);
        };
        cinematicDialogScreen.Options[1] = default(DialogOption);
        cinematicDialogScreen.Options[1].Caption = Text.Get("ExplorationHero030");
        cinematicDialogScreen.Options[1].Action = delegate() {
            ReportDialogScreen report = new ReportDialogScreen(Text.Get("ExplorationHero035"), character);
            report.ReportImage = character.FaceTexture;
            report.Insert();
            
            // Clamped to current leadership: with 2 leadership only 2 is removed; with 0, nothing
            // is.
            int leadershipToLose = Mathf.Min(GameState.Instance.CurrentLeadershipDisplay, MaxLeadershipPointsToLose);
            if (leadershipToLose > 0)
            {
                GameState.Instance.ModifyCurrentLeadership(-leadershipToLose);
            }
        };
        cinematicDialogScreen.Show();
    }
}
