/*
 * Runs the workshop crafting screen: OnOpen binds a Workshop and draws its slot, the slot button
 * toggles a grid of items craftable at the current map level, and grid clicks go through
 * SelectItemFromGrid. Scraps are charged when crafting starts and refunded through
 * AcceptItemSwitch when crafting is cancelled or replaced, where a switch with progress first
 * shows the modal panel and keeps the clicked entry in _button. SetupItemSlot redraws the name,
 * progress text and two progress bars after each change. Start caches the UI references and the
 * grid cell size that later population needs.
 */
using System.Collections.Generic;
using System.Linq;
using IxveVel.Public;
using UnityEngine;
using IxveVel.InternalGameCode;

public class WorkshopScreenScript : MonoBehaviour {
    /// <summary>
    /// Slot texture captured in Start and restored whenever nothing is being crafted.
    /// </summary>
    private Texture _originalTextureItemSlot;
    private WorkshopScreenItemButton _itemSlot;
    private UILabel _itemNameLabel;
    private UILabel _itemProgressLabel;
    private UISprite _blueProgressBar;
    private UISprite _greenProgressBar;

    // itemsPanel is the parent panel for the items list
    private GameObject _itemsPanel;
    // grid is the sub parent of itemsPanel where all available items are displayed
    private UIGrid _grid;

    /// <summary>
    /// Grid entry stored by SelectItemFromGrid while a switch waits for AcceptItemSwitch.
    /// </summary>
    private WorkshopScreenItemsListButton _button = null;

    private Workshop _currentWorkshop;
    /// <summary>
    /// Size of the first grid child at Start, reused for every entry added to the grid; the grid
    /// must hold at least one child when Start runs.
    /// </summary>
    private Vector2 _gridItemSize;
    private UIScrollBar _itemsScrollbar;

    public void Start() {
        _itemSlot = transform.Find("ClipPanel/ItemSlot").GetComponent<WorkshopScreenItemButton>();
        _originalTextureItemSlot = _itemSlot.GetComponent<UITexture>().mainTexture;
        _itemNameLabel = transform.Find("ClipPanel/ItemProgressLabel").GetComponent<UILabel>();
        _itemProgressLabel = transform.Find("ClipPanel/Crafting_progress/Label").GetComponent<UILabel>();
        _blueProgressBar = transform.Find("ClipPanel/Crafting_progress/OverlayBlueOnTop").GetComponent<UISprite>();
        _greenProgressBar = transform.Find("ClipPanel/Crafting_progress/OverlayGreen").GetComponent<UISprite>();
        _itemsScrollbar = transform.Find("ClipPanel/SelectItemPanel/VerticalScrollbar").GetComponent<UIScrollBar>();

        var item = Grid.GetChild(0).GetComponent<UIWidget>();
        DebugUtils.Assert(item != null, "Did not find any widget in grid!");
        _gridItemSize = new Vector2(item.width, item.height);
    }

    /// <summary>
    /// Found on first access and cached afterwards.
    /// </summary>
    public GameObject ItemsPanel {
        get {
            if (_itemsPanel == null) {
                _itemsPanel = transform.Find("ClipPanel/SelectItemPanel").gameObject;
            }
            return _itemsPanel;
        }
    }

    /// <summary>
    /// Resolved lazily under ItemsPanel, so reading it also resolves ItemsPanel.
    /// </summary>
    public UIGrid Grid {
        get {
            if (_grid == null) {
                _grid = ItemsPanel.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            }
            return _grid;
        }
    }

    /// <summary>
    /// Opening rebuilds the list each time, so costs are checked against the scraps at that moment,
    /// and both scrollbars are reset to 0.
    /// </summary>
    public void ToggleItemsPanel() {
        if (ItemsPanel.activeSelf) {
            HideItemsPanel();
        } else {
            PopulateCraftItemList();
            ItemsPanel.SetActive(true);
            ItemsPanel.GetComponentInChildren<UIScrollBar>().value = 0f;
            _itemsScrollbar.value = 0f;
        }
    }

    /// <summary>
    /// Wraps each item config reported as craftable for the current map level in a new
    /// ItemStateInternal.
    /// </summary>
    private List<ItemStateInternal> GetCraftableItems() {
        var dumbList = new List<ItemStateInternal>();

        foreach (var item in GameConfig.GetAlreadyCraftableItemsForMapLevel(GameState.Instance.CurrentMapLevel)) {
            dumbList.Add(new ItemStateInternal(item));
        }

        return dumbList;
    }

    /// <summary>
    /// Clears the grid, adds a cancel entry with a null Item when something is being crafted, then
    /// adds one entry per craftable item.
    /// </summary>
    private void PopulateCraftItemList() {
        CharacterScreenScript.ClearItemsGrid(Grid);

        if (_currentWorkshop.ItemBeingCrafted != null) {
            var unequipItem = Resources.Load<Texture2D>("Items/UnequipItem");
            // _grid is already set because Grid was read just above.
            CharacterScreenScript.AddItemToList(_grid, unequipItem, null,
                delegate (ItemStateInternal item, UIWidget widget) {
                    // attach WorkshopScreenItemsListButton to UIWidget so the handlers get called
                    WorkshopScreenItemsListButton itemButton = widget.gameObject.AddComponent<WorkshopScreenItemsListButton>();
                    itemButton.Item = null;
                    itemButton.TooltipText = Text.Get("CancelCraft").Translate();
                }, _gridItemSize);
        }

        List<ItemStateInternal> items = GetCraftableItems();

        CharacterScreenScript.PopulateItemsPanel(Grid, items,
            delegate (ItemStateInternal item, UIWidget widget) {
                // Entries costing more than the current scraps are grayed and disabled: with 10
                // scraps, an item costing 12 stays visible but its clicks are ignored.
                var isDisabled = item.ItemLogic.CostInScraps > GameState.Instance.CurrentScrapsDisplay;

                if (isDisabled) {
                    widget.color = Color.gray;
                }

                // attach WorkshopScreenItemsListButton to UIWidget so the handlers get called
                WorkshopScreenItemsListButton itemButton = widget.gameObject.AddComponent<WorkshopScreenItemsListButton>();
                itemButton.Item = item;
                itemButton.TooltipText = CharacterScreenScript.BuildItemTooltipText(item.ItemLogic, true, GameState.Instance.CurrentScrapsDisplay);
                itemButton.Disabled = isDisabled;
            }, _gridItemSize);
    }

    public void Update() {
        // items may not have been populated by this time, therefore need to test, whether hoveredObject is null
        if (UICamera.hoveredObject != null) {
            // check whether hovered object has ButtonWithTooltipScript attached
            ButtonWithTooltipScript button = UICamera.hoveredObject.GetComponent<ButtonWithTooltipScript>();
            if (button != null) {
                // display tooltip of hovered object
                UITooltip.Show(button.TooltipText);
            }
        }

        // needed to be able to scroll at all
        var rawScrollWheelInput = Input.GetAxis("Mouse ScrollWheel");
        if (rawScrollWheelInput != 0f) {
            // Scrolling up gives a positive axis value, so subtracting it moves the bar toward 0;
            // a delta of 0.1 lowers the value by 0.1.
            _itemsScrollbar.value -= rawScrollWheelInput;
        }
    }

    private void HideItemsPanel() {
        CharacterScreenScript.HideItemsPanel(ItemsPanel, Grid);
    }

    /// <summary>
    /// Sets the workshop before SetupItemSlot, which asserts that it is set, and hides the
    /// confirmation modal.
    /// </summary>
    public void OnOpen(Workshop workshop) {
        // make sure a leftover items panel doesn't open by itself
        HideItemsPanel();

        _currentWorkshop = workshop;

        SetupItemSlot();

        NGUICraftingScreen.Instance.ModalPanel.SetActive(false);
    }

    public void OnClose() {
        // make sure a leftover items panel doesn't open by itself
        HideItemsPanel();

        // With the workshop cleared, SetupItemSlot and SelectItemFromGrid need another OnOpen
        // first.
        _currentWorkshop = null;
    }

    /// <summary>
    /// Shows either the empty slot or the current item with the text current/needed +perTurn; the
    /// blue bar shows progress so far and the green one progress after this turn, capped at 1.
    /// </summary>
    public void SetupItemSlot() {
        DebugUtils.Assert(_currentWorkshop != null, "_currentWorkshop should be set at this point!");

        var item = _currentWorkshop.ItemBeingCrafted;

        if (item == null) {
            var craftButtonImage = _itemSlot.GetComponent<UITexture>();
            craftButtonImage.mainTexture = _originalTextureItemSlot;
            _itemSlot.TooltipText = "Select Item to Craft";
            _itemNameLabel.text = "(no item selected)";
            _itemProgressLabel.text = string.Empty;
            _blueProgressBar.fillAmount = 0f;
            _greenProgressBar.fillAmount = 0f;
        } else {
            var craftButtonImage = _itemSlot.GetComponent<UITexture>();
            craftButtonImage.mainTexture = item.ItemImage;
            _itemSlot.TooltipText = "Click to Select Another Item";
            _itemNameLabel.text = item.DisplayName.Translate();
            _itemProgressLabel.text = $"{_currentWorkshop.CraftingProgress}/{item.CraftingProgressionPoints} +{_currentWorkshop.PointsCraftedPerTurn}";
            // With progress 3, 10 points needed and 4 per turn, the label reads 3/10 +4, blue is
            // 0.3 and green 0.7; at progress 8 green would be 1.2, so Mathf.Min clamps it to 1.
            _blueProgressBar.fillAmount = ((float)_currentWorkshop.CraftingProgress) / item.CraftingProgressionPoints;
            _greenProgressBar.fillAmount = Mathf.Min(1f, ((float)_currentWorkshop.CraftingProgress + _currentWorkshop.PointsCraftedPerTurn) / item.CraftingProgressionPoints);
        }
    }

    /// <summary>
    /// Applies the switch stored in _button. A null Item cancels: the current item's full cost is
    /// refunded and the slot emptied. Otherwise the current item's cost is refunded, the new item
    /// starts at progress 0 and its cost is charged, so with 10 scraps, an old cost of 5 and a new
    /// cost of 8 the scraps go from 10 to 15 to 7. Afterwards the modal, the list and the slot are
    /// refreshed.
    /// </summary>
    public void AcceptItemSwitch() {
        // recalculating scraps in case we are already crafting an item and it hasn't completed yet and we switch to another item
        if (_currentWorkshop.ItemBeingCrafted != null && _currentWorkshop.ItemBeingCrafted.GetType() != null && _button.Item == null) {
            GameState.Instance.ModifyCurrentScraps(_currentWorkshop.ItemBeingCrafted.CostInScraps);
            _currentWorkshop.ItemBeingCrafted = null;
        }
        else {
            GameState.Instance.ModifyCurrentScraps(_currentWorkshop.ItemBeingCrafted.CostInScraps);
            _currentWorkshop.ItemBeingCrafted = _button.Item.ItemLogic;
            _currentWorkshop.CraftingProgress = 0;
            DebugUtils.Assert(GameState.Instance.CurrentScrapsDisplay >= _button.Item.ItemLogic.CostInScraps, "Not enough scraps to craft item!");
            GameState.Instance.ModifyCurrentScraps(-_button.Item.ItemLogic.CostInScraps);
        }

        NGUICraftingScreen.Instance.ModalPanel.SetActive(false);
        this.HideItemsPanel();
        this.SetupItemSlot();
    }

    /// <summary>
    /// The cancel entry while crafting and a different item while crafting both go through the
    /// modal panel; with nothing being crafted the clicked item starts directly and its cost is
    /// charged; the same item again changes nothing but closes the list.
    /// </summary>
    public void SelectItemFromGrid(WorkshopScreenItemsListButton button) {
        DebugUtils.Assert(_currentWorkshop != null, "_currentWorkshop should be set at this point!");

        if (_currentWorkshop.ItemBeingCrafted != null && _currentWorkshop.ItemBeingCrafted.GetType() != null && button.Item == null) {
            NGUICraftingScreen.Instance.ModalPanel.SetActive(true);
            _button = button;

            // No progress would be lost, so the switch is applied right away and AcceptItemSwitch
            // hides the modal again.
            if (_currentWorkshop.CraftingProgress == 0) {
                AcceptItemSwitch();
            }

            return;
        }

        // check if new item is different than the current one
        if (_currentWorkshop.ItemBeingCrafted == null || _currentWorkshop.ItemBeingCrafted.GetType() != button.Item.ItemLogic.GetType()) {
            // if item was not already crafted, check whether player wants to discard progress and switch items
            if (_currentWorkshop.ItemBeingCrafted != null) {
                NGUICraftingScreen.Instance.ModalPanel.SetActive(true);
                _button = button;

                if (_currentWorkshop.CraftingProgress == 0) {
                    AcceptItemSwitch();
                }

                return;
            }
            // if it was already crafted, start crafting
            else {
                // Only reached when nothing is being crafted, so there is no earlier cost to
                // refund.
                _currentWorkshop.ItemBeingCrafted = button.Item.ItemLogic;
                _currentWorkshop.CraftingProgress = 0;
                DebugUtils.Assert(GameState.Instance.CurrentScrapsDisplay >= button.Item.ItemLogic.CostInScraps, "Not enough scraps to craft item!");
                GameState.Instance.ModifyCurrentScraps(-button.Item.ItemLogic.CostInScraps);
            }
        }

        // we're trying to craft the same item again or we've already chosen a new item to craft
        HideItemsPanel();
        SetupItemSlot();
    }
}
