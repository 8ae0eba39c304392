/*
 * Defines a cheap item that is equipped on a character and raises Combat by 3. Its blueprint comes
 * from Level01, and AutoDescription is on, so BaseItem writes its description from the Combat
 * modifier.
 */
using IxveVel.Public;
using UnityEngine;

public class CombatKnife : BaseItem
{
    public CombatKnife()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemCombatKnife"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/CombatKnife"); }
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
        // A Combat bonus of 3 for 5 scraps is well below the axe's 10 for 35 and the bayonet's 16
        // for 90.
        get { return 3; }
    }

    public override int CostInScraps
    {
        get { return 5; }
    }

    public override bool CanBeCrafted
    {
        get { return true; }
    }

    public override MapLevels MapLevelWhereBlueprintIsFound
    {
        get { return MapLevels.Level01; }
    }

    public override int CraftingProgressionPoints
    {
        get { return 25; }
    }

    public override bool AutoDescription { get { return true; } }
}
