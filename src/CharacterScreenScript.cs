/*
 * Drives a character screen. Opening it fills the XP bar, labels, stats, skill tokens and the two
 * equipment slots from one character, and holds that character until closing clears it.
 * ToggleItemsPanel rebuilds a grid of equippable unequipped items, plus an unequip entry when the
 * slot is filled. Each entry's button calls back into SelectItemFromGrid, which swaps the gear,
 * redraws slots and stats, and hides the grid. Start must run before OnOpen, since it caches the
 * grid, the slots and the template item size. Most helpers are static and take their widgets as
 * parameters instead of reading fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using IxveVel.Public;
using IxveVel.InternalGameCode;

using DebugUtils = IxveVel.Public.DebugUtils;
using Text = IxveVel.Public.Text;

using UnityEngine;
using UnityEngine.UI;


/////////////////////////////////////SCRIPT ATTACHED TO 'CHARACTER SCREEN' GAMEOBJECT/////////////////////////////
public class CharacterScreenScript : MonoBehaviour
{
    /// <summary>
    /// The scene holds tokens Skill1 to Skill6. DisplayCharacterSkills fills one token per
    /// available skill and hides the rest up to this count.
    /// </summary>
    private const int NUMBER_OF_SKILL_TOKENS_IN_SCENES = 6;

    /// <summary>
    /// Size of the grid's first child as found in Start, applied to every item widget added later
    /// so new entries match it.
    /// </summary>
    private Vector2 _itemSizeInGrid;
    private UIGrid _grid;
    private UIScrollBar _itemsScrollbar;
    private GameObject _itemsPanel;
    /// <summary>
    /// Which slot kind the open list currently shows. ToggleItemsPanel compares it with the clicked
    /// kind to decide whether the click closes the panel or swaps its contents.
    /// </summary>
    private bool _isItemPanelSownForCombat = false;
    /// <summary>
    /// Set by OnOpen and cleared by OnClose. ToggleItemsPanel and SelectItemFromGrid assert that it
    /// is set.
    /// </summary>
    private CharacterStateInternal _character;
    /// <summary>
    /// Textures the slots show in the scene at Start, restored by SetupItemSlot whenever a slot
    /// becomes empty.
    /// </summary>
    private Texture _itemSlotCombatOriginalTexture;
    private Texture _itemSlotUtilityOriginalTexture;
    private CharacterScreenItemButton _itemSlotCombat;
    private CharacterScreenItemButton _itemSlotUtility;
    private UITexture _characterToken;
    private UILabel _itemsPanelLabel;

    #region Unity Methods

    /// <summary>
    /// Every widget is found by a fixed child path. A missing path gives a null Transform, and the
    /// chained GetComponent then throws.
    /// </summary>
    public void Start()
    {
        _grid = transform.Find("ClipPanel/SelectItemPanel/Scroll View/Grid").GetComponent<UIGrid>();
        DebugUtils.Assert(_grid != null, "Could not find items grid!");
        // The first grid child serves as the size template. It must be read here, because
        // HideItemsPanel in OnOpen destroys all grid children.
        UIWidget item = _grid.GetChild(0).GetComponent<UIWidget>();
        DebugUtils.Assert(item != null, "Did not find any widget in grid!");
        _itemSizeInGrid = new Vector2(item.width, item.height);
        _itemsScrollbar = transform.Find("ClipPanel/SelectItemPanel/VerticalScrollbar").GetComponent<UIScrollBar>();
        _itemsPanel = transform.Find("ClipPanel/SelectItemPanel").gameObject;

        _itemSlotCombat = transform.Find("ClipPanel/ItemsPanel/slot 1").GetComponent<CharacterScreenItemButton>();
        _itemSlotCombat.IsCombatItem = true;
        _itemSlotUtility = transform.Find("ClipPanel/ItemsPanel/slot 2").GetComponent<CharacterScreenItemButton>();
        _itemSlotUtility.IsCombatItem = false;

        // Saved before any item image replaces them, so an empty slot can go back to its scene
        // texture.
        _itemSlotCombatOriginalTexture = _itemSlotCombat.GetComponent<UITexture>().mainTexture;
        _itemSlotUtilityOriginalTexture = _itemSlotUtility.GetComponent<UITexture>().mainTexture;

        _characterToken = transform.Find("ClipPanel/CharacterScreenMenu/CharacterIcon").GetComponent<UITexture>();
        _itemsPanelLabel = transform.Find("ClipPanel/SelectItemPanel/ItemsLabel").GetComponent<UILabel>();
    }

    #endregion


    /// <summary>
    /// Closes any open item list, then fills the info panel and both slots with the equip hint
    /// enabled. _character is set last, after the screen is filled.
    /// </summary>
    public void OnOpen(CharacterStateInternal character)
    {
        HideItemsPanel(_itemsPanel, _grid);
        SetupCharacterInfo(character, gameObject, _characterToken);
        SetupCharacterItemsSlots(character, _itemSlotCombat, _itemSlotUtility, _itemSlotCombatOriginalTexture, _itemSlotUtilityOriginalTexture, true);
        _character = character;
    }

    /// <summary>
    /// Drops the character and the item list, and clears the slots' stored items, so a later click
    /// cannot unequip an item from the closed character.
    /// </summary>
    public void OnClose()
    {
        _character = null;
        HideItemsPanel(_itemsPanel, _grid);
        _itemSlotCombat.ItemToUnequip = null;
        _itemSlotUtility.ItemToUnequip = null;
    }

    /// <summary>
    /// Runs each frame so the tooltip follows whatever NGUI reports as hovered.
    /// </summary>
    public void Update()
    {
        DisplayTooltipOnButton();
    }

    /// <summary>
    /// A click on the slot kind already listed closes the panel; any other click rebuilds the list
    /// for the clicked kind. Example: with the list open for combat, clicking the utility slot
    /// hides it, then repopulates it with utility items under the "UtilityItems" label.
    /// </summary>
    public void ToggleItemsPanel(ItemStateInternal itemToUnequip, bool isCombatItem)
    {
        DebugUtils.Assert(_character != null, "Should have a _character set!");

        bool skipHideAndShow = false;
        if (_itemsPanel.activeSelf)
        {
            HideItemsPanel(_itemsPanel, _grid);
            if (isCombatItem == _isItemPanelSownForCombat)
            {
                //we should now hide the panel since we clicked the button that had to be disabled
                //this will happen if the player clicks 2 items in a row
                skipHideAndShow = true;
            }
        }

        if (!skipHideAndShow)
        {
            PopulateEquipItemList(_character, itemToUnequip, isCombatItem);
            _itemsPanel.SetActive(true);
            _isItemPanelSownForCombat = isCombatItem;
            // Scrolls the freshly built list back to its start.
            _itemsScrollbar.value = 0.0f;
            if (isCombatItem)
            {
                _itemsPanelLabel.text = Text.Get("CombatItems").Translate();
            }
            else
            {
                _itemsPanelLabel.text = Text.Get("UtilityItems").Translate();
            }
        }
    }

    /// <summary>
    /// Shows the hovered tooltip and subtracts the wheel axis from the scrollbar value. A positive
    /// wheel reading therefore moves the bar toward value 0.
    /// </summary>
    public static void DisplayTooltipOnButtonAndHandleMouseWheelAction(UIScrollBar scrollbar)
    {
        DisplayTooltipOnButton();

        float input = Input.GetAxis("Mouse ScrollWheel");
        if (input != 0.0f)
        {
            scrollbar.value -= input;
        }
    }

    /// <summary>
    /// Only a hovered object carrying a ButtonWithTooltipScript produces a tooltip; other hovered
    /// objects are ignored.
    /// </summary>
    public static void DisplayTooltipOnButton()
    {
        if (UICamera.hoveredObject != null)
        {
            ButtonWithTooltipScript tooltip = UICamera.hoveredObject.GetComponent<ButtonWithTooltipScript>();
            if (tooltip != null)
            {
                UITooltip.Show(tooltip.TooltipText);
            }
        }
    }

    /// <summary>
    /// A filled slot shows the item's image and tooltip and stores the item for unequipping. An
    /// empty slot restores its scene texture and shows either the equip hint or no tooltip. The
    /// cast requires the item to be an ItemStateInternal, otherwise it throws InvalidCastException.
    /// </summary>
    private static void SetupItemSlot(IItemState item, CharacterScreenItemButton slot, Texture originalTexture, bool displayEquipTooltip)
    {
        if (item != null)
        {
            slot.TooltipText = BuildItemTooltipText(item.ItemLogic);
            UITexture texture = slot.GetComponent<UITexture>();
            texture.mainTexture = item.ItemLogic.ItemImage;
            slot.ItemToUnequip = (ItemStateInternal) item;
        }
        else
        {
            slot.GetComponent<UITexture>().mainTexture = originalTexture;
            slot.ItemToUnequip = null;
            if (displayEquipTooltip)
            {
                slot.TooltipText = Text.Get("ClickToEquipItemTooltip").Translate();
            }
            else
            {
                slot.TooltipText = null;
            }
        }
    }

    /// <summary>
    /// The combat item goes to the first slot and the utility item to the second. Either may be
    /// null, which leaves that slot empty.
    /// </summary>
    public static void SetupCharacterItemsSlots(CharacterStateInternal character, CharacterScreenItemButton slotCombat, CharacterScreenItemButton slotUtility, Texture originalTextureCombat, Texture originalTextureUtility, bool displayEquipTooltip)
    {
        SetupItemSlot(character.GetCombatItem(), slotCombat, originalTextureCombat, displayEquipTooltip);
        SetupItemSlot(character.GetUtilityItem(), slotUtility, originalTextureUtility, displayEquipTooltip);
    }

    #region ItemList

    /// <summary>
    /// Clears the grid before deactivating, so the next show always starts from an empty grid.
    /// </summary>
    public static void HideItemsPanel(GameObject panel, UIGrid grid)
    {
        ClearItemsGrid(grid);
        panel.SetActive(false);
    }

    public static void ClearItemsGrid(UIGrid grid)
    {
        // Walks from the last child down so each index stays valid as DestroyImmediate removes
        // children at once. Removing them at once keeps old entries out of a rebuild made in the
        // same frame.
        for (int i = grid.transform.childCount - 1; i >= 0; --i)
        {
            DestroyImmediate(grid.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Creates a texture widget under the grid at the given size and keeps its aspect. A box
    /// collider sized to its bounds lets it receive clicks. addItemAction then attaches the button
    /// behaviour. item may be null, as for the unequip entry.
    /// </summary>
    public static void AddItemToList(UIGrid grid, Texture2D image, ItemStateInternal item, ItemAddedDelegate addItemAction, Vector2 itemSize)
    {
        UITexture itemWidget = NGUITools.AddWidget<UITexture>(grid.gameObject);
        itemWidget.fixedAspect = true;
        itemWidget.mainTexture = image;
        itemWidget.width = (int) itemSize.x;
        itemWidget.height = (int) itemSize.y;

        BoxCollider col = itemWidget.gameObject.AddComponent<BoxCollider>();
        col.size = itemWidget.CalculateBounds().size;
        addItemAction(item, itemWidget);
    }

    public static void PopulateItemsPanel(UIGrid grid, List<ItemStateInternal> items, ItemAddedDelegate addItemAction, Vector2 itemSize)
    {
        foreach (var item in items)
        {
            AddItemToList(grid, item.ItemLogic.ItemImage, item, addItemAction, itemSize);
        }

        // Lays out the grid once, after all entries are added.
        grid.Reposition();
    }

    /// <summary>
    /// Callback that attaches the button component and its data to each newly created widget.
    /// </summary>
    public delegate void ItemAddedDelegate(ItemStateInternal item, UIWidget widget);

    #endregion


    #region Character info

    public static string GetCharacterLevelDescription(CharacterStateInternal character)
    {
        return string.Empty;
    }

    /// <summary>
    /// The tooltip is the skill's translated general tooltip followed by a newline.
    /// </summary>
    public static string BuildSkillTooltipText(BaseMapTask skill)
    {
        StringBuilder b = new StringBuilder();
        b.AppendLine(skill.GeneralTooltip.Translate());
        return b.ToString();
    }

    public static string BuildItemTooltipText(IItemLogic itemLogic)
    {
        return BuildItemTooltipText(itemLogic, false, 0);
    }

    /// <summary>
    /// Builds the translated name, then, only in crafting mode, a cost line, then the translated
    /// description, each ending in a newline. The cost line is wrapped in NGUI colour markup that
    /// turns it red when cost exceeds availableScraps. Example: cost 5 with 3 scraps is red; with 5
    /// scraps it is not.
    /// </summary>
    public static string BuildItemTooltipText(IItemLogic itemLogic, bool crafting, int availableScraps)
    {
        StringBuilder b = new StringBuilder();
        b.AppendLine(itemLogic.DisplayName.Translate());

        bool shouldRedText = itemLogic.CostInScraps > availableScraps;
        if (crafting)
        {
            if (shouldRedText)
            {
                b.Append("[c][ff0000]");
            }
            b.AppendFormat("Crafting cost: {0} scraps\n", itemLogic.CostInScraps);
            if (shouldRedText)
            {
                b.AppendFormat("[-][/c]");
            }
        }

        b.AppendLine(itemLogic.ItemDescription.Translate());
        return b.ToString();
    }

    /// <summary>
    /// When the slot holds an item, an unequip entry with a null Item comes first, followed by one
    /// entry per equippable item. Every entry also carries itemToUnequip, so picking an item swaps
    /// it with the slot's current item in SelectItemFromGrid.
    /// </summary>
    private void PopulateEquipItemList(CharacterStateInternal character, ItemStateInternal itemToUnequip, bool isCombatItems)
    {
        ClearItemsGrid(_grid);
        if (itemToUnequip != null)
        {
            // The unequip image is loaded from Resources on each rebuild.
            Texture2D unequipImage = Resources.Load<Texture2D>("Items/UnequipItem");
            AddItemToList(_grid, unequipImage, null, (item, widget) =>
            {
                CharacterScreenItemsListButton listButton = widget.gameObject.AddComponent<CharacterScreenItemsListButton>();
                listButton.Item = item;
                listButton.ItemToUnequip = itemToUnequip;
                listButton.TooltipText = "Unequip";
            }, _itemSizeInGrid);
        }

        // Copying into a list runs the lazy filter once, before the grid is filled.
        List<ItemStateInternal> items = new List<ItemStateInternal>(GetEquippableItemsForCharacter(character, itemToUnequip, isCombatItems));
        PopulateItemsPanel(_grid, items, (item, widget) =>
        {
            CharacterScreenItemsListButton listButton = widget.gameObject.AddComponent<CharacterScreenItemsListButton>();
            listButton.Item = item;
            listButton.ItemToUnequip = itemToUnequip;
            listButton.TooltipText = BuildItemTooltipText(item.ItemLogic);
        }, _itemSizeInGrid);
    }

    /// <summary>
    /// Lazily yields unequipped items that the character can equip and that match the requested
    /// kind. Two-slot items pass only when the character wears nothing else once itemToUnequip is
    /// set aside. Example: with one combat and one utility item worn, opening the combat slot
    /// leaves one item counted, so two-slot items are skipped.
    /// </summary>
    private IEnumerable<ItemStateInternal> GetEquippableItemsForCharacter(ICharacterState character, ItemStateInternal itemToUnequip, bool isCombatItems)
    {
        List<IItemState> itemsEquippedByChar = new List<IItemState>(character.GetEquippedItems());
        // Treating the slot being replaced as free lets a two-slot item replace the only worn
        // item.
        itemsEquippedByChar.Remove(itemToUnequip);
        bool canEquip2Handed = itemsEquippedByChar.Count == 0;

        IEnumerable<ItemStateInternal> unequippedItems = GameManager.Instance.GetUnequippedItems();
        foreach (var item in unequippedItems)
        {
            if (!character.CanEquipItem(item))
            {
                continue;
            }
            if (item.SlotsNeeded == 2 && !canEquip2Handed)
            {
                continue;
            }
            if (item.IsCombatItem != isCombatItems)
            {
                continue;
            }
            yield return item;
        }
        yield break;
    }

    /// <summary>
    /// Maps an archetype to the text key of its class name. Any value not listed throws.
    /// </summary>
    public static UntranslatedText TranslateCharacterClass(GenericCharacterArchetype archetype)
    {
        switch (archetype)
        {
            case GenericCharacterArchetype.Combatant:
                return Text.Get("CombattantClass");
            case GenericCharacterArchetype.Leader:
                return Text.Get("LeaderClass");
            case GenericCharacterArchetype.Mechanic:
                return Text.Get("MechanicClass");
            case GenericCharacterArchetype.Medic:
                return Text.Get("AcademicClass");
            default:
                throw new System.Exception("Unhandled GenericCharacterArchetype!");
        }
    }

    /// <summary>
    /// Fills the XP bar, name, description, class-and-level label, body texture and face token,
    /// then the stats and skills. Every widget is found by a path under rootObject.
    /// </summary>
    public static void SetupCharacterInfo(CharacterStateInternal character, GameObject rootObject, UITexture characterToken)
    {
        int nextXP = character.XPNeededForNextLevel;
        int curXP = character.XPNeededForCurrentLevel;
        UISlider slider = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/XPBar").GetComponent<UISlider>();
        UILabel sliderLabel = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/XPBar/XPBarLabel").GetComponent<UILabel>();

        // A next-level threshold of -1 marks the maximum level: the bar is full and shows a fixed
        // label.
        if (nextXP == -1)
        {
            //character has max level
            slider.value = 1.0f;
            sliderLabel.text = Text.Get("MaxLevelAttained").Translate();
        }
        else
        {
            // Shows progress within the current level. Example: thresholds 100 and 250 with 175 XP
            // give (175−100)/150 = 0.5 and the label "175 / 250 XP".
            slider.value = (character.XP - curXP) / ((float)(nextXP - curXP));
            sliderLabel.text = String.Format("{0} / {1} XP", character.XP, nextXP);
        }

        UILabel nameLabel = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/NameLabel").GetComponent<UILabel>();
        nameLabel.text = character.CharacterInfo.FullName.Translate();

        UILabel descriptionLabel = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/DescriptionLabel").GetComponent<UILabel>();
        descriptionLabel.text = GetCharacterLevelDescription(character);

        UILabel classLabel = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/ClassBox/ClassAndLevelLabel").GetComponent<UILabel>();
        classLabel.text = String.Format("{0} Level {1}", TranslateCharacterClass(character.CharacterInfo.Archetype).Translate(), character.CharacterLevel);

        UITexture bodyTex = rootObject.transform.Find("ClipPanel/CharacterTextureController/CharacterTexture").GetComponent<UITexture>();
        bodyTex.mainTexture = character.FullBodyTexture;
        characterToken.mainTexture = character.FaceTexture;

        DisplayCharacterStats(character, rootObject);
        DisplayCharacterSkills(character, rootObject);
    }

    /// <summary>
    /// Fills Skill1, Skill2 and so on in the order of the character's available tasks. It then
    /// empties and hides the remaining tokens up to six. A character may have at most six tasks; a
    /// seventh has no token and trips the assert.
    /// </summary>
    public static void DisplayCharacterSkills(CharacterStateInternal character, GameObject rootObject)
    {
        int i = 1;
        IEnumerable<BaseMapTask> availableTasks = character.GetAvailableTasksForCharacter(false);
        foreach (var task in availableTasks)
        {
            Transform skillToken = rootObject.transform.Find(string.Format("ClipPanel/CharacterScreenMenu/Skill{0}", i));
            DebugUtils.Assert(skillToken != null, "Not enough Skill tokens available for the number of skills of the character.");

            UITexture texture = skillToken.GetComponent<UITexture>();
            texture.gameObject.SetActive(true);
            CharacterScreenSkillButton button = texture.gameObject.GetComponent<CharacterScreenSkillButton>();
            button.gameObject.SetActive(true);
            button.TooltipText = BuildSkillTooltipText(task);
            texture.mainTexture = task.TaskSprite.texture;
            i++;
        }

        // i continues from where the first loop stopped. Example: four skills leave Skill5 and
        // Skill6 emptied and deactivated.
        for (; i <= NUMBER_OF_SKILL_TOKENS_IN_SCENES; i++)
        {
            //deactivate remaining skill tokens
            Transform skillToken = rootObject.transform.Find(string.Format("ClipPanel/CharacterScreenMenu/Skill{0}", i));
            DebugUtils.Assert(skillToken != null, "Not enough Skill tokens available for the number of skills of the character.");
            UITexture texture = skillToken.GetComponent<UITexture>();
            texture.mainTexture = null;
            CharacterScreenSkillButton button = texture.gameObject.GetComponent<CharacterScreenSkillButton>();
            button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The combat label shows current HP over the combat stat; the other labels show raw stat
    /// values.
    /// </summary>
    private static void DisplayCharacterStats(CharacterStateInternal character, GameObject rootObject)
    {
        UILabel combatStatLabel = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/Combatpointslabel").GetComponent<UILabel>();
        combatStatLabel.text = String.Format("{0}/{1}", character.CurrentHP, character.Stats.Combat);

        UILabel leadershipStat = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/Leadershiplabel").GetComponent<UILabel>();
        leadershipStat.text = character.Stats.Leadership.ToString();

        UILabel mechanicsStat = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/Mechaniclabel").GetComponent<UILabel>();
        mechanicsStat.text = character.Stats.Mechanics.ToString();

        UILabel academicsStat = rootObject.transform.Find("ClipPanel/CharacterScreenMenu/Academiclabel").GetComponent<UILabel>();
        academicsStat.text = character.Stats.Medicine.ToString();
    }

    #endregion

    /////////////////////////////////CALL CLASS BACK FUNCTIONS////////////////////////
    public void SelectItemFromGrid(CharacterScreenItemsListButton button) // brought up by character screen item list panel
    {
        // Unequips the old item first so its slot counts as free, then equips the chosen item only
        // while a slot is free. An unequip entry has no Item, so it only unequips. The slots and
        // stats are then redrawn and the list is closed.
        DebugUtils.Assert(_character != null, "_character should be set at this point!");

        if (button.ItemToUnequip != null)
        {
            _character.UnequipItem(button.ItemToUnequip);
        }
        if (button.Item != null && _character.NumberOfFreeSlots > 0)
        {
            _character.EquipItem(button.Item);
        }

        SetupCharacterItemsSlots(_character, _itemSlotCombat, _itemSlotUtility, _itemSlotCombatOriginalTexture, _itemSlotUtilityOriginalTexture, true);
        DisplayCharacterStats(_character, NGUICharacterScreen.Instance.GetObject(string.Empty).gameObject);

        HideItemsPanel(_itemsPanel, _grid);
    
    }
}

/// <summary>
/// Tooltip button on each skill token. DisplayCharacterSkills sets its text and toggles its object.
/// </summary>
public class CharacterScreenSkillButton : ButtonWithTooltipScript
{
    public BaseMapTask task;
}
