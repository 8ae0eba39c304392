/*
 * Three reminder triggers, each showing one Sophia report at the start of turn 5, 10 or 20
 * respectively. Each one is skipped when AlreadyPlayed returns true or once Map04StoryJoining has
 * stored Map04GroupsHaveJoined, so the reminders stop after the two groups meet.
 */
using IxveVel.Public;

public class Map04StorySophia1 : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
		if ( turn == 5)
		{
			if (AlreadyPlayed())
				return;

			// false is passed as the default, so until the flag is stored the reminder still
			// shows.
			if ((bool)GameState.Instance.GetData("Map04GroupsHaveJoined", false))
				return;

			UntranslatedText text = Text.Get("Map04StorySophia010");
			new ReportDialogScreen(text){ ReportImage = "Characters/Tokens/TokenSophia" }.ShowLastOne();
		}
    }
}

public class Map04StorySophia2 : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
		if (turn == 10)
		{
			if (AlreadyPlayed())
				return;

			if ((bool)GameState.Instance.GetData("Map04GroupsHaveJoined", false))
				return;

			UntranslatedText text = Text.Get("Map04StorySophia020");
			new ReportDialogScreen(text){ ReportImage = "Characters/Tokens/TokenSophia" }.ShowLastOne();
		}
    }
}

public class Map04StorySophia3 : BaseTrigger
{
    public override void OnNewTurnStart(int turn)
    {
		if (turn == 20)
		{
			if (AlreadyPlayed())
				return;

			if ((bool)GameState.Instance.GetData("Map04GroupsHaveJoined", false))
				return;

			UntranslatedText text = Text.Get("Map04StorySophia030");
			new ReportDialogScreen(text) { ReportImage = "Characters/Tokens/TokenSophia" }.ShowLastOne();
		}
	}
}
