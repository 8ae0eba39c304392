/*
 * Defines a single-use battle consumable that cannot be equipped and deals 25 damage through the
 * ongoing battle. It replaces both BaseItem's description and Use. AutoDescription therefore stays
 * false, and the throwing base Use is bypassed.
 */
using IxveVel.Public;
using UnityEngine;

public class ElectroBomb : BaseItem
{
    public ElectroBomb()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemElectroBomb"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/ElectroBomb"); }
    }

    public override ItemType ItemType
    {
        get { return ItemType.BattleConsumable; }
    }

    public override EquipSlot EquipSlot
    {
        get { return EquipSlot.CantEquip; }
    }

    public override Stat PrimaryStatModified
    {
        // Stat.None causes no exception because ItemDescription is overridden. The base automatic
        // description would throw on this value.
        get { return Stat.None; }
    }

    public override int PrimaryStatModifier
    {
        get { return 0; }
    }

    public override int CostInScraps
    {
        get { return 30; }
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
        get { return 100; }
    }

    public override int NumberOfUses
    {
        get { return 1; }
    }

    private const int AmountOfDamage = 25;

    public override UntranslatedText ItemDescription
    {
        get { return Text.Get("BombDescription", AmountOfDamage); }
    }

    public override void Use(IOngoingBattleState battle)
    {
        // Overrides the throwing base Use. The same constant feeds ItemDescription, so the number
        // in the text always matches the damage dealt.
        battle.DamageHP(AmountOfDamage);
    }
}
