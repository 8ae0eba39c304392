/*
 * Defines an item that is equipped on a character and raises Combat by 10. Every abstract BaseItem
 * property gets a fixed value here. AutoDescription is turned on, so BaseItem builds the item's
 * description from that Combat bonus.
 */
using IxveVel.Public;
using UnityEngine;

public class AxeBloodySpray : BaseItem
{
    public AxeBloodySpray()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemAxeBloodySpray"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/Axe"); }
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
        // AutoDescription is true and ArmorFactor stays at the base value of 0, so
        // BaseItem.ItemDescription formats this 10 together with the Combat stat label.
        get { return 10; }
    }

    public override int CostInScraps
    {
        get { return 35; }
    }

    public override bool CanBeCrafted
    {
        get { return true; }
    }

    public override MapLevels MapLevelWhereBlueprintIsFound
    {
        get { return MapLevels.Level05; }
    }

    public override int CraftingProgressionPoints
    {
        get { return 90; }
    }

    public override bool AutoDescription { get { return true; } }
}
