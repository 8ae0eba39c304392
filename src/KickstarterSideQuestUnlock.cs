/*
 * Checks a typed code against UNLOCK_KEY to enable a side quest, then hides this button and locks
 * the input field. Update polls GameManager every frame, so the lock-out also happens if the quest
 * was enabled elsewhere. _unlockedTextSet makes it run only once.
 */
using System;
using IxveVel.InternalGameCode;
using UnityEngine;
using UnityEngine.UI;

public class KickstarterSideQuestUnlock : MonoBehaviour
{
    public const string UNLOCK_KEY = "UNLOCK-KEY-PLACEHOLDER";
    private bool _unlockedTextSet;

    private void Update()
    {
        UpdateButtonState();
    }

    private void UpdateButtonState()
    {
        if (!_unlockedTextSet && GameManager.Instance.IsOldManQuestEnabled)
        {
            base.gameObject.SetActive(false);
            InputField inputField = base.transform.parent.Find("SecretCode").GetComponent<InputField>();
            inputField.text = "Content Unlocked!";
            inputField.interactable = false;
            _unlockedTextSet = true;
        }
    }

    public void OnClickUnlockButton()
    {
        InputField inputField = base.transform.parent.Find("SecretCode").GetComponent<InputField>();
        const String unlockString = KickstarterSideQuestUnlock.UNLOCK_KEY;
        // Dashes and spaces are stripped from both strings and case is ignored, so how the typed
        // code is grouped or spaced does not matter.
        var compareString = unlockString.Replace("-", string.Empty).Replace(" ", string.Empty);
        var inputString = inputField.text.Replace("-", string.Empty).Replace(" ", string.Empty);
        if (String.Compare(inputString, compareString, StringComparison.OrdinalIgnoreCase) == 0)
        {
            GameManager.Instance.EnableOldManAndTheSkyQuest(true);
            this.UpdateButtonState();
        }
    }
}
