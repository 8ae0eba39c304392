/*
 * A class button on the recruit screen. A click stores this button's charTypeIndex as the class to
 * recruit and refreshes the panel at the current level. InitButton shows or hides the button after
 * matching its label text to a GenericCharacterArchetype.
 */
using System;
using IxveVel.Public;
using UnityEngine;

public class OnSelectedClassInRecruitmentMenu : MonoBehaviour
{
    public int charTypeIndex;

    private GenericCharacterArchetype? ArchetypeGeneratedByThisButton;

    void OnClick()
    {
        RecruitScreenScript recruitScreenScript = GetComponentInParent<RecruitScreenScript>();

        recruitScreenScript.indexOfClassToRecruit = charTypeIndex;
        recruitScreenScript.UpdateRecruitLevelAndRefreshPanel(recruitScreenScript.LevelOfCharacterToRecruit);
    }

    public void InitButton()
    {
        bool tutorial = GameState.Instance.IsTutorialMap;
        FindCharacterGeneratedByThisButton();
        // On the tutorial map only the Combatant button stays visible; outside it, every button is
        // shown.
        if (ArchetypeGeneratedByThisButton.Value != GenericCharacterArchetype.Combatant && tutorial)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    private void FindCharacterGeneratedByThisButton()
    {
        //only do this once, or anytime we need to update pretty much
        if (ArchetypeGeneratedByThisButton != null)
        {
            return;
        }
        string characterClassName = GetComponentInChildren<UILabel>().text;
        foreach (GenericCharacterArchetype enumVal in Enum.GetValues(typeof(GenericCharacterArchetype)))
        {
            if (enumVal.ToString() == characterClassName)
            {
                ArchetypeGeneratedByThisButton = enumVal;
            }
            else if (characterClassName == "Academic" && enumVal.ToString() == GenericCharacterArchetype.Medic.ToString())
            {
                ArchetypeGeneratedByThisButton = enumVal;
            }
        }
    }
}
