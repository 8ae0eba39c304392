/*
 * Fills the battle screen's item grid with the usable battle items and shows hover tooltips for
 * them. PopulateBattleItemList clears the grid, then builds one cell per item through
 * CharacterScreenScript.PopulateItemsPanel. Each cell gets a BattleScreenItemsListButton bound to
 * the ongoing battle, plus a copy of the inactive DmgLabel child showing the uses left. Start must
 * run first, because it finds that label.
 */
using System.Collections.Generic;
using System;
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;

public class ItemBox : MonoBehaviour
{
  List<IItemState> availableItems;

  Vector2 _itemSizeInGrid;
  private GameObject _dmgLabel;

  private GameObject _itemsPanel;

  private UIGrid _grid;
  /// <summary>
  /// Looked up by path under the battle screen on first read and cached; later reads return the
  /// same object.
  /// </summary>
  public GameObject ItemsPanel
  {
    get
    {
      if (_itemsPanel == null)
      {
        _itemsPanel = NGUIBattleScreen.Instance.GetObject("Panel/ItemBox/ClipPanel/SelectItemPanel/Scroll View");
      }
      return _itemsPanel;
    }
  }

  public UIGrid Grid
  {
    get
    {
      if (_grid == null)
      {
        _grid = NGUIBattleScreen.Instance.GetObject("Panel/ItemBox/Scroll View/Grid").GetComponent<UIGrid>();
      }
      return _grid;
    }
  }

  public void Start() {
    _dmgLabel = transform.Find("DmgLabel").gameObject;
  }

  public void PopulateBattleItemList()
  {
    // The first grid child gives the cell size used for every item, and the assertion fires if no
    // widget is found there.
    var prefabWidget = Grid.GetChild(0).GetComponent<UIWidget>();
    DebugUtils.Assert(prefabWidget != null, "Did not find any widget in grid!");

    CharacterScreenScript.ClearItemsGrid(Grid);

    // Get list of available items
    List<IItemState> availableItemsList = new List<IItemState>();
    availableItemsList = HUDBattleScreen.GetAvailableBattleItems();

    // Convert to list of internal implementation since all items are
    List<ItemStateInternal> itemsStatesInternal = availableItemsList.ConvertAll<ItemStateInternal>((IItemState i) => { return (ItemStateInternal)i; }); // A bit off because we only use logic at first, but CharacterScreen requires the data too...

    _itemSizeInGrid = new Vector2(prefabWidget.width, prefabWidget.height);

    // _grid is already set here, because the Grid getter ran above.
    CharacterScreenScript.PopulateItemsPanel(_grid, itemsStatesInternal, delegate(ItemStateInternal item, UIWidget w) {
      var buttonScript = w.gameObject.AddComponent<BattleScreenItemsListButton>();
      buttonScript.Item = item;
      var hudBattle = HUDGeneral.RootGameObject.GetComponent<HUDBattleScreen>();
      buttonScript.Battle = hudBattle.GetOngoingBattle();
      buttonScript.TooltipText = CharacterScreenScript.BuildItemTooltipText(item.ItemLogic);
      var instance = (GameObject)Instantiate(_dmgLabel); // Instantiate clickable!
      instance.transform.parent = buttonScript.gameObject.transform;
      instance.layer = buttonScript.gameObject.layer;
      instance.transform.localPosition = Vector3.zero;
      instance.transform.localScale = Vector3.one;
      // An item with 3 uses left shows x3.
      instance.GetComponent<UILabel>().text = string.Format("x{0}", item.NumberOfUsesLeft);
      instance.SetActive(true);
    }, _itemSizeInGrid);
  }

  // Used to display tooltip!
  public void Update() {
    // Runs every frame: any hovered object carrying a ButtonWithTooltipScript, including these
    // item cells, has its text shown through NGUI's tooltip.
    if (UICamera.hoveredObject != null) {
      ButtonWithTooltipScript tooltip = UICamera.hoveredObject.GetComponent<ButtonWithTooltipScript>();
      if (tooltip != null) {
        UITooltip.Show(tooltip.TooltipText);
      }
    }
  }
}
