/*
 * Tavern building that boosts stats with the best leadership among the characters inside. It lists
 * the currently visible tavern actions and opens the recruit screen on click.
 */
using IxveVel.Public;
using System.Collections.Generic;
using System.Linq;
using IxveVel.InternalGameCode;
using UnityEngine;

public class Tavern : SpecialBuildingBase
{
    public override UntranslatedText Name
    {
        get { return Text.Get("SpecialBuildingNameTavern"); }
    }

    public override UntranslatedText ShortDescription
    {
        get { return Text.Get("SpecialBuildingShortDescriptionTavern"); }
    }

    /// <summary>
    /// Uses the highest Leadership, not the sum. Occupants with 2 and 5 add one effect of 5, and an
    /// empty tavern or all zeros adds none.
    /// </summary>
    public override void GatherEffectsOnStatThisTurn(List<IEffectOnStat> list)
    {
        int max_leadership = 0;
        foreach (ICharacterState c in GetPeopleInside())
        {
            max_leadership = Mathf.Max(max_leadership, c.Stats.Leadership);
        }

        if (max_leadership > 0)
        {
            list.Add(new EffectOnStatTavernLeadership(max_leadership));
        }

        base.GatherEffectsOnStatThisTurn(list);
    }

    /// <summary>
    /// Filters the configured TavernAction actions by IsVisible each call, so the result tracks the
    /// current game state.
    /// </summary>
    public override List<IGameplayAction> GetGameplayActions()
    {
        List<IGameplayAction> visible_actions = new List<IGameplayAction>();

        foreach (IGameplayAction action in ConfigTypes.GetGameplayActionsForType(GameplayActionType.TavernAction))
        {
            if (action.IsVisible)
            {
                visible_actions.Add(action);
            }
        }

        return visible_actions;
    }

    public override void OnClick()
    {
        // Opens the screen before handing it this tavern, so SetupUI runs on an open UI.
        NGUIRecruitScreen.Instance.OpenUI();
        NGUIRecruitScreen.Instance.SetupUI(this);
    }
}
