using System;
using System.Collections.Generic;

/// <summary>
/// Actions run in their order once the player has picked the point or the room they wait for.
/// </summary>
public class ActionsSequence
{
    private readonly List<Action> _actions;

    public ActionsSequence(params Action[] actions)
    {
        _actions = new List<Action>(actions);
    }

    public void Perform()
    {
        foreach (Action action in _actions)
        {
            action();
        }
    }
}
