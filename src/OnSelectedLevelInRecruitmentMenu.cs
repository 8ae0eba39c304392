/*
 * A level button on the recruit screen. Clicking it sets the recruit level on the parent
 * RecruitScreenScript, hands its LeadershipCost to the confirm button and fills the cost and
 * upkeep labels. Update shows a tooltip while the button is hovered. CanBePressed depends on how
 * many taverns are secured.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;

public class OnSelectedLevelInRecruitmentMenu : NGUIFakeDisableButton
{
    public OnConfirmRecruitCharacter recruitbtn;

    public int RequiredTaverns = -1;
    public int CharacterRecruitLevel = -1;
    public int LeadershipCost = -1;

    public bool CanBePressed
    {
        get
        {
            // With the default RequiredTaverns of -1, this holds whenever the secured count is
            // zero or more.
            return RequiredTaverns <= GameState.Instance.GetNumberOfSecuredSpecialBuildingsForType<Tavern>();
        }
    }

    public override void OnClickImplemented()
    {
        RecruitScreenScript recruitScreenScript = GetComponentInParent<RecruitScreenScript>();
        recruitScreenScript.UpdateRecruitLevelAndRefreshPanel(CharacterRecruitLevel);

        //Find the button to recruit, and update it's leadership needed
        recruitbtn = transform.parent.parent.Find("ConfirmButton/RecruitButton").GetComponent<OnConfirmRecruitCharacter>();
        recruitbtn.LeadershipCost = LeadershipCost;
        if (GameState.Instance.IsTutorialMap)
        {
            TutorialManager.Level1ButtonPushed = true;
        }
        UpdateCostAndUpkeep();
    }

    private RecruitScreenScript FindRecruitScreenScript()
    {
        return GetComponentInParent<RecruitScreenScript>();
    }

    private void UpdateCostAndUpkeep()
    {
        UILabel cost = transform.parent.parent.Find("ConfirmButton/CostLabel/CostTextLabel").GetComponent<UILabel>();
        cost.text = string.Format("{0} $$lead$$", LeadershipCost);
        UILabel upkeep = transform.parent.parent.Find("ConfirmButton/UpkeepLabel/UpkeepTextLabel").GetComponent<UILabel>();
        // Upkeep is always shown as 2 food, whatever the level.
        upkeep.text = string.Format("{0} $$food$$", 2.ToString());
    }

    public void Update()
    {
        // This runs every frame while the button is hovered, so the tooltip follows CanBePressed
        // as taverns are secured. For example, it shows "Requires 2 Taverns" until two are held.
        if (UICamera.hoveredObject == gameObject)
        {
            if (!CanBePressed)
            {
                UITooltip.Show(string.Format("Requires {0} Taverns", RequiredTaverns));
            }
            else
            {
                UITooltip.Show(string.Format("Character Level {0}", CharacterRecruitLevel.ToString()));
            }
        }
    }
}
