/*
 * Confirms a recruit on the recruit screen. The click takes the tavern's hotspot and the character
 * at the selected class index from the parent RecruitScreenScript. RecruitArchetype then adds that
 * character and spends LeadershipCost, which OnSelectedLevelInRecruitmentMenu sets.
 */
using UnityEngine;
using IxveVel.InternalGameCode;
using IxveVel.Public;

public class OnConfirmRecruitCharacter : MonoBehaviour
{
    [HideInInspector]
    public int LeadershipCost = -1;

    UIButton btn;

    void OnClick()
    {
        RecruitScreenScript recruitScreenScript = FindRecruitScreenScript();

        RecruitArchetype(recruitScreenScript._currentTavern.LinkedHotspot, recruitScreenScript.GetCharacterFromList(recruitScreenScript.indexOfClassToRecruit), LeadershipCost);
    }

	/// <summary>
	/// Enables the button only while LeadershipCost does not exceed the displayed leadership. For
	/// example, a cost of 3 with 2 shown disables it, and it re-enables once 3 or more is shown.
	/// </summary>
	public void UpdateState()
	{
        btn = gameObject.GetComponent<UIButton>();
        if (btn.isEnabled)
        {
            if (LeadershipCost > GameManager.Instance.CurrentLeadershipDisplay)
            {
                btn.isEnabled = false;
            }
        }
        else if (LeadershipCost <= GameManager.Instance.CurrentLeadershipDisplay)
        {
            btn.isEnabled = true;
        }
	}

    private RecruitScreenScript FindRecruitScreenScript()
    {
        return GetComponentInParent<RecruitScreenScript>();
    }

    public static void RecruitArchetype(IHotspotState originatingRoom, ICharacterState newCharacter, int leadershipNeeded)
    {
        if (GameManager.Instance.IsTutorialMap)
        {
            TutorialManager.SanityCheckAdvanceTutorialAfterRecruiting();
        }

        NGUIRecruitScreen.Instance.CloseUI();

        GameState.Instance.AddPerson(newCharacter, originatingRoom);

        ReportDialogScreen recruitStart = new ReportDialogScreen(Text.Get("RecruitTaskSuccess"), newCharacter);
		recruitStart.ReportImage = newCharacter.FaceTexture;
        GameState.Instance.QueueStoryDialog(recruitStart);

        // The cost is passed negated, so a cost of 3 lowers current leadership by 3.
        GameState.Instance.ModifyCurrentLeadership(-leadershipNeeded);
    }
}
