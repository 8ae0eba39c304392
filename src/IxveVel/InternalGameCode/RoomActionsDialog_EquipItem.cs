/*
 * Sub-dialog that draws nothing itself. OnOpen opens the NGUI character screen set up for the
 * given object, and OnClose closes it. Of the constructor arguments, only the object is kept.
 */
using IxveVel.Public;
using UnityEngine;
using IxveVel.InternalGameCode.Utils;

namespace IxveVel.InternalGameCode
{
public class RoomActionsDialog_EquipItem : ISpecializedRoomActionsDialog
{
    public const int ItemButtonWidth = 350;

    public ICanAttachItems _selectedObjectToEquipItems;

    public RoomActionsDialog_EquipItem(RoomActionsDialog parentDialog, ICanAttachItems selectedObjectToEquipItems, bool chooseItem, IItemState itemToUnequip)
    {
        _selectedObjectToEquipItems = selectedObjectToEquipItems;
    }

    #region Dialog content

    public void DrawBody()
    {
    }

    public void DrawButtons()
    {
    }


    public void OnOpen()
    {
        // The cast requires the object to be a CharacterStateInternal, or it throws.
        CharacterStateInternal character = (CharacterStateInternal)_selectedObjectToEquipItems;
        NGUICharacterScreen.Instance.OpenUI();
        NGUICharacterScreen.Instance.SetupUI(character);
    }

    public void OnClose()
    {
        NGUICharacterScreen.Instance.CloseUI();
    }

    public void ExtraHeaderInfo()
    {
    }
    #endregion

}
}
