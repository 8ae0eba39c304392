/*
 * Sub-dialog that rebuilds, every frame, a table of all items: first the unequipped ones, then
 * each character's equipped items. For an equipped item, one button jumps the camera to the
 * wearer's location and another pushes the wearer's equip screen. The dimmed alpha multiplier is
 * set to 1 during construction, and the saved value is restored in OnClose.
 */
using System;
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;
using IxveVel.InternalGameCode.Utils;

namespace IxveVel.InternalGameCode
{
public class RoomActionsDialog_ItemsList : ISpecializedRoomActionsDialog
{
    private readonly RoomActionsDialog _parentDialog;

    /// <summary>
    /// Saved in the constructor, which changes the multiplier before any OnOpen. It is restored
    /// only when this dialog's OnClose runs through the parent's stack.
    /// </summary>
    private readonly float _previousAlpha;

    public RoomActionsDialog_ItemsList(RoomActionsDialog parentDialog)
    {
        _parentDialog = parentDialog;

        _previousAlpha = GameManager.Instance.GetDimmedAlphaMultiplier();
        GameManager.Instance.SetDimmedAlphaMultiplier(1.0f);
    }

    /// <summary>
    /// EquippedOnCharacter is null for an item nobody carries.
    /// </summary>
    private struct ItemEquipState
    {
        public ItemStateInternal ItemState;
        public CharacterStateInternal EquippedOnCharacter;
    }

    #region Dialog content

    private void DrawItemsList(List<ItemEquipState> items)
    {
        int itemColWidth = 200;
        int typeColWidth = 100;
        int slotsColWidth = 50;
        int usesColWidth = 100;
        int equippedColWidth = 200;
        int modifyColWidth = 75;

        GUILayout.BeginHorizontal();
        GUILayout.Label(Text.Get("LabelItemName").Translate(), GUILayout.Width(itemColWidth));
        GUILayout.Label(Text.Get("LabelItemType").Translate(), GUILayout.Width(typeColWidth));
        GUILayout.Label(Text.Get("LabelItemSlots").Translate(), GUILayout.Width(slotsColWidth));
        GUILayout.Label(Text.Get("LabelItemUses").Translate(), GUILayout.Width(usesColWidth));
        GUILayout.Label(Text.Get("LabelItemEquipped").Translate(), GUILayout.Width(equippedColWidth));
        GUILayout.Label("Modify", GUILayout.Width(modifyColWidth));
        GUILayout.Label("Description");
        GUILayout.EndHorizontal();

        foreach (var itemEquipState in items)
        {
            ItemStateInternal itemState = itemEquipState.ItemState;
            GUILayout.BeginHorizontal();
            // - - - - - -
            GUILayout.Label(itemState.ItemLogic.DisplayName.Translate(), GUILayout.Width(itemColWidth));

            string typeString;
            // Only the two handled item types can be listed. Any other type throws in the middle
            // of drawing.
            switch (itemState.ItemLogic.ItemType)
            {
                case ItemType.EquipCharacter:
                    typeString = Text.Get("ItemTypeCharacter").Translate();
                    break;
                case ItemType.BattleConsumable:
                    typeString = Text.Get("ItemTypeConsumable").Translate();
                    break;
                default:
                    throw new Exception("Unhandled item type!");
            }
            GUILayout.Label(typeString, GUILayout.Width(typeColWidth));

            if (itemState.ItemLogic.EquipSlot == EquipSlot.CantEquip)
            {
                GUILayout.Label("-", GUILayout.Width(slotsColWidth));
            }
            else
            {
                GUILayout.Label(string.Format("x{0}", itemState.SlotsNeeded), GUILayout.Width(slotsColWidth));
            }


            string usesString;

            // Items with uses show the remaining count, either as x3 when uses merge or as 2/5
            // otherwise. Items with zero or fewer uses show "-".
            if (itemState.ItemLogic.NumberOfUses > 0)
            {
                if (itemState.ItemLogic.CanMergeUses)
                {
                    usesString = string.Format("x{0}", itemState.NumberOfUsesLeft);
                }
                else
                {
                    usesString = string.Format("{0}/{1}", itemState.NumberOfUsesLeft, itemState.ItemLogic.NumberOfUses);
                }
            }
            else
            {
                usesString = "-";
            }

            GUILayout.Label(usesString, GUILayout.Width(usesColWidth));

            if (itemEquipState.EquippedOnCharacter == null)
            {
                GUILayout.Label("-", GUILayout.Width(equippedColWidth));
            }
            else
            {
                // The wearer's name, then a new line, then "(Open" followed by the translated
                // location and ")".
                string equippedOnLabel = string.Format("{0} \n" +
                                            "(Open{1})",
                                            itemEquipState.EquippedOnCharacter.CharacterInfo.FullName.Translate(),
                                               itemEquipState.EquippedOnCharacter.DisplayLocation.Translate());

                HotspotInternal section = FindCharacterSection(itemEquipState.EquippedOnCharacter);

                // The button is evaluated first, so it is always drawn. A click navigates only
                // when the wearer's location is a HotspotInternal.
                if (GUILayout.Button(equippedOnLabel, GUILayout.Width(equippedColWidth)) && section != null)
                {
                    GameManager.Instance.FXManager.GoToSection(section);
                }
            }

            if (itemEquipState.EquippedOnCharacter != null)
            {
                if (GUILayout.Button(Text.Get("ModifyItems").Translate(), GUILayout.Width(modifyColWidth)))
                {
                    _parentDialog.PushDialog(new RoomActionsDialog_EquipItem(_parentDialog, itemEquipState.EquippedOnCharacter, false, null));
                }
                // Resets GUI.enabled so later rows draw enabled.
                GUI.enabled = true;
            }
            else
            {
                GUILayout.Label("-", GUILayout.Width(modifyColWidth));
            }

            GUILayout.Label(itemState.ItemLogic.ItemDescription.Translate());
            // - - - - - -
            GUILayout.EndHorizontal();

        }
    }

    /// <summary>
    /// Returns null when the character's location is not a HotspotInternal.
    /// </summary>
    private HotspotInternal FindCharacterSection(CharacterStateInternal character)
    {

        return character.Location as HotspotInternal;

    }

    public void DrawBody()
    {
        // Dims everything behind the table with half-transparent black over the parent's
        // full-screen rect.
        using (new GUIColorScope(new Color(1, 1, 1, 0.5f)))
        {
            GUI.DrawTexture(_parentDialog.WindowOuterRect, HUDGeneral.BlackBackground);
        }


        // Rebuilt every frame, so equip changes made elsewhere show up at once. The order is
        // unequipped items first, then items per person in GetPeopleList order.
        List<ItemEquipState> items = new List<ItemEquipState>();
        foreach (ItemStateInternal item in GameManager.Instance.GetUnequippedItems())
        {
            ItemEquipState itemState = new ItemEquipState()
                {
                    ItemState = item
                };
            items.Add(itemState);
        }

        foreach (ICharacterState person in GameManager.Instance.GetPeopleList())
        {
            foreach (IItemState personItem in person.GetEquippedItems())
            {
                items.Add(new ItemEquipState()
                    {
                        ItemState = (ItemStateInternal)personItem,
                        EquippedOnCharacter = (CharacterStateInternal)person
                    });
            }
        }

        DrawItemsList(items);
    }

    public void DrawButtons()
    {
    }


    public void OnOpen()
    {
    }

    public void OnClose()
    {
        GameManager.Instance.SetDimmedAlphaMultiplier(_previousAlpha);
    }

    public void ExtraHeaderInfo()
    {
    }

    #endregion
}
}
