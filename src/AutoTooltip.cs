using System;
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using System.Text;

/// <summary>
/// Shows a tooltip built from live game state while this object is hovered, and Type chooses the
/// text.
/// </summary>
public class AutoTooltip : MonoBehaviour
{
    public AutoTooltipType Type;    // Type of auto tooltip (will be set through inspector)
    private bool _isOver;           // Whether or not mouse is over tooltip

    public void OnHover(bool over)
    {
        _isOver = over;
    }

    /// <summary>
    /// Verify every frame if we're still hovering over the tooltip (hover doesn't seem to reset itself when over one
    /// tooltip and then another on top of it).  If we're over our tooltip then build the tooltip text based on the
    /// type of tooltip we are and display it.
    /// </summary>
    public void Update()
    {
        if (_isOver)
        {
            // The hover flag alone can stay set when another tooltip object lies on top of this
            // one, so UICamera's hovered object is checked every frame. The flag is cleared once
            // something else is hovered, and the tooltip stays off until OnHover fires again.
            if(UICamera.hoveredObject == gameObject)
            {
                string tooltipText = GetTooltipText();
                if (!String.IsNullOrEmpty(tooltipText))
                {
                    UITooltip.Show(GetTooltipText(), UITooltip.TooltipType.Type2);
                }
            }
            else
            {
                _isOver = false;
            }
        }
    }

    private string GetTooltipText()
    {
        switch (Type)
        {
            case AutoTooltipType.FoodTooltip:
                // Food and scraps tooltips stay hidden until the tutorial enables the full stats
                // bar. Returning null makes Update skip showing anything, while leadership is
                // always shown.
                if (!TutorialManager.ShowFullStatsBar)
                {
                    return null;
                }
                return GetResourcesTooltip();
            case AutoTooltipType.LeadershipTooltip:
                return GetResourcesTooltip();
            case AutoTooltipType.ScrapsTooltip:
                if (!TutorialManager.ShowFullStatsBar)
                {
                    return null;
                }                
                return GetResourcesTooltip();
            case AutoTooltipType.CombatSkill:
                return Text.Get("CombatSkillTooltip").Translate();
            case AutoTooltipType.LeadershipSkill:
                return Text.Get("LeadershipSkillTooltip").Translate();
            case AutoTooltipType.MechanicSkill:
                return Text.Get("MechanicSkillTooltip").Translate();
            case AutoTooltipType.AcademicSkill:
                return Text.Get("AcademicSkillTooltip").Translate();

            default:
                // Any Type without a case here throws every frame while hovered, so a new enum
                // member needs a case.
                throw new Exception("Unhandled AutoTooltip type!");
        }
    }

    private string GetResourcesTooltip()
    {
        StringBuilder sb = new StringBuilder();

        switch (Type)
        {
            case AutoTooltipType.FoodTooltip:
                // base resources being produced (population and sector resources produced)
                int population = GameState.Instance.PeopleCount;
                int sectorGeneratedResources = GameManager.Instance.ResourcesGeneratedBySectors.Food;

                sb.Append("[b]Food[/b]\n\n");
                sb.Append("[i]Used for characters upkeep and healing.[/i]\n\n");
                sb.AppendFormat("[b]Produced by sectors: [00FF00]+{0}[-]$$food$$/turn[/b]\n", sectorGeneratedResources);
                // Consumption is population times the per-person rate, e.g. 4 characters at 2 each
                // shows -8. Index {3} is the plural suffix.
                sb.AppendFormat("[b]Consumed by {0} character{3}: [FF0000]-{2}[-]$$food$$/turn[/b]\n\n",
                    population,
                    GameConfig.FoodConsumedPerPersonPerTurn,
                    population * GameConfig.FoodConsumedPerPersonPerTurn,
                    (population > 1 ? "s" : string.Empty)); // pluralize if necessary

                // Standard reservation reasons for resources
                foreach (GameManager.ReservedResourceInfo reservedResources in GameManager.Instance.ResourceReservationReasons)
                {
                    // Only reservation reasons for this resource are listed, one per line, in the
                    // order GameManager yields them.
                    if (reservedResources.ResType == ResourceType.Food)
                    {
                        sb.AppendLine(reservedResources.Reason);
                    }
                }
                break;

            case AutoTooltipType.LeadershipTooltip:
                // base resources being produced by sectors
                int sectorLeadership = GameManager.Instance.ResourcesGeneratedBySectors.Leadership;

                sb.Append("[b]Leadership[/b]\n\n");
                sb.Append("[i]Used for recruiting and character skills.[/i]\n\n");
                sb.AppendFormat("[b]Produced by sectors: +{0}$$lead$$/turn[/b]\n\n", sectorLeadership);

                // Standard reservation reasons for resources
                foreach (GameManager.ReservedResourceInfo reservedResources in GameManager.Instance.ResourceReservationReasons)
                {
                    if (reservedResources.ResType == ResourceType.Leadership)
                    {
                        sb.AppendLine(reservedResources.Reason);
                    }
                }
                break;

            case AutoTooltipType.ScrapsTooltip:
                // base resources being produced by sectors
                int sectorScraps = GameManager.Instance.ResourcesGeneratedBySectors.Scraps;

                sb.Append("[b]Scraps[/b]\n\n");
                sb.Append("[i]Used for crafting and character skills.[/i]\n\n");
                sb.AppendFormat("[b]Produced by sectors: +{0}$$scraps$$/turn[/b]\n\n", sectorScraps);

                // Standard reservation reasons for resources
                foreach (GameManager.ReservedResourceInfo reservedResources in GameManager.Instance.ResourceReservationReasons)
                {
                    if (reservedResources.ResType == ResourceType.Scraps)
                    {
                        sb.AppendLine(reservedResources.Reason);
                    }
                }
                break;

            default:
                // Only the three resource types are routed here by GetTooltipText.
                throw new Exception("Unhandled AutoTooltip type for 'GetResourcesTooltip'!");
        }

        return sb.ToString();
    }
}
