/*
 * Defines an armor piece for a character slot. It overrides ArmorFactor with 4 and keeps
 * PrimaryStatModifier at 0, so BaseItem's automatic description takes the armor branch instead of
 * the stat branch.
 */
using IxveVel.Public;
using UnityEngine;

public class ChainShirt : BaseItem
{
    public ChainShirt()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemChainShirt"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/ChainShirt"); }
    }

    public override ItemType ItemType
    {
        get { return ItemType.EquipCharacter; }
    }

    public override EquipSlot EquipSlot
    {
        get { return EquipSlot.CharacterOneSlot; }
    }

    public override Stat PrimaryStatModified
    {
        get { return Stat.Combat; }
    }

    public override int PrimaryStatModifier
    {
        // Must stay 0. BaseItem asserts that armor with AutoDescription modifies no stat, and it
        // returns the armor text before reading the stat.
        get { return 0; }
    }

    public override int CostInScraps
    {
        get { return 40; }
    }

    public override bool CanBeCrafted
    {
        get { return true; }
    }

    public override MapLevels MapLevelWhereBlueprintIsFound
    {
        get { return MapLevels.Level04; }
    }

    public override int CraftingProgressionPoints
    {
        get { return 80; }
    }

    public override bool AutoDescription { get { return true; } }

    /// <summary>
    /// Any nonzero value makes BaseItem.ItemDescription return the AutoDescriptionArmor text
    /// formatted with this number, here 4.
    /// </summary>
    public override int ArmorFactor { get { return 4; } }
}
