/*
 * Portrait button that, when clicked while holding a character, passes that character to the
 * selection screen's portrait handler.
 */
using UnityEngine;

using IxveVel.Public;
using IxveVel.InternalGameCode;


public class CharacterSelectionScreenPortraitButton : MonoBehaviour
{
    public CharacterStateInternal shownCharacter;
    public int portraitIndex = -1;

    void OnClick()
    {
        if (shownCharacter != null)
            NGUICharactersSelectionScreen.Instance.onClickCharacterPortrait(shownCharacter);
    }
}
