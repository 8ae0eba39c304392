/*
 * Closes the recruit screen on click, after running the tutorial advance check when on the
 * tutorial map.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;

public class RecruitScreenCloseButton : MonoBehaviour 
{		
	void OnClick()
    {      
        if (GameManager.Instance.IsTutorialMap)
        {
            TutorialManager.SanityCheckAdvanceTutorialAfterRecruiting();
        }
        NGUIRecruitScreen.Instance.CloseUI();		
	}	
}
