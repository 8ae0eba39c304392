/*
 * Defines an item that is equipped on a character and raises Combat by 16. It has a fixed scrap
 * cost, blueprint level and crafting points, and AutoDescription is on, so BaseItem formats its
 * description text.
 */
using IxveVel.Public;
using UnityEngine;

public class Bayonet : BaseItem
{
    public Bayonet()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemBayonet"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/Bayonet"); }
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
        // BaseItem.ItemDescription formats this value with the Combat label, because ArmorFactor
        // keeps the base value of 0 and the armor branch is skipped.
        get { return 16; }
    }

    public override int CostInScraps
    {
        get { return 90; }
    }

    public override bool CanBeCrafted
    {
        get { return true; }
    }

    public override MapLevels MapLevelWhereBlueprintIsFound
    {
        get { return MapLevels.Level07; }
    }

    public override int CraftingProgressionPoints
    {
        get { return 120; }
    }

    public override bool AutoDescription { get { return true; } }
}
