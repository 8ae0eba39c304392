/*
 * Defines an item that is equipped on a character and raises Mechanics by 4. Its blueprint is
 * found on the first regular map, and AutoDescription is on, so BaseItem builds the description
 * from the modifier.
 */
using IxveVel.Public;
using UnityEngine;

public class BigWrench : BaseItem
{
    public BigWrench()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemBigWrench"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/BigWrench"); }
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
        // In BaseItem.ItemDescription, Mechanics maps to the ItemAutoDescriptionMech text key.
        get { return Stat.Mechanics; }
    }

    public override int PrimaryStatModifier
    {
        get { return 4; }
    }

    public override int CostInScraps
    {
        get { return 15; }
    }

    public override bool CanBeCrafted
    {
        get { return true; }
    }

    public override MapLevels MapLevelWhereBlueprintIsFound
    {
        // Level01 is the map that GeneralConfig maps from Map1Name, the first level after the
        // tutorial.
        get { return MapLevels.Level01; }
    }

    public override int CraftingProgressionPoints
    {
        get { return 40; }
    }

    public override bool AutoDescription { get { return true; } }
}
