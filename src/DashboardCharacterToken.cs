/*
 * A static field tracks whose character is under the pointer, and leaving any token clears it to
 * null.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class DashboardCharacterToken : MonoBehaviour
{
    public CharacterStateInternal LinkedCharacter;
    public static CharacterStateInternal HoverCharacter;

    public void OnHover(bool isOver)
    {
        HoverCharacter = isOver ? LinkedCharacter : null;
    }
}
