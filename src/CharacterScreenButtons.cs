/*
 * Two NGUI buttons on the character screen: one toggles the items panel for its slot while the
 * screen is open, the other passes itself to SelectItemFromGrid.
 */
using UnityEngine;
using IxveVel.InternalGameCode;

/// <summary>
/// Will open a characters item and skill panel
/// </summary>
public class CharacterScreenItemButton : ButtonWithTooltipScript
{
  public bool IsCombatItem;
  public ItemStateInternal ItemToUnequip;

  void OnClick()
  {    
    // Clicks are ignored while the character screen UI is closed.
    if (NGUICharacterScreen.Instance.IsUIOpened)
    {
      GetComponentInParent<CharacterScreenScript>().ToggleItemsPanel(ItemToUnequip, IsCombatItem);
    }
  }
}

public class CharacterScreenItemsListButton : ButtonWithTooltipScript
{
  public ItemStateInternal Item;
  public ItemStateInternal ItemToUnequip;

  void OnClick()
  {
    GetComponentInParent<CharacterScreenScript>().SelectItemFromGrid(this);
  }
}
