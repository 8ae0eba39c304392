/*
 * Defines an item that is equipped on a character and raises Leadership by 15. It has fixed
 * crafting data and AutoDescription turned on, so BaseItem generates its description text from the
 * modifier.
 */
using IxveVel.Public;
using UnityEngine;

public class Banner : BaseItem
{
    public Banner()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemBanner"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/Banner"); }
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
        // In BaseItem.ItemDescription, Leadership maps to the ItemAutoDescriptionCharisma text
        // key, so the generated sentence uses that label rather than a Leadership key.
        get { return Stat.Leadership; }
    }

    public override int PrimaryStatModifier
    {
        get { return 15; }
    }

    public override int CostInScraps
    {
        get { return 45; }
    }

    public override bool CanBeCrafted
    {
        get { return true; }
    }

    public override MapLevels MapLevelWhereBlueprintIsFound
    {
        get { return MapLevels.Level06; }
    }

    public override int CraftingProgressionPoints
    {
        get { return 110; }
    }

    public override bool AutoDescription { get { return true; } }
}
