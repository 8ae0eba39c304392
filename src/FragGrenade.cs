/*
 * Defines a single-use battle consumable that cannot be equipped and deals 18 damage through the
 * ongoing battle. It overrides BaseItem's description and Use, so the automatic description and
 * the throwing base Use are never involved.
 */
using IxveVel.Public;
using UnityEngine;

public class FragGrenade : BaseItem
{
    public FragGrenade()
    {
    }

    public override UntranslatedText DisplayName
    {
        get { return Text.Get("ItemFragGrenade"); }
    }

    public override Texture2D ItemImage
    {
        get { return Resources.Load<Texture2D>("Items/FragGrenade"); }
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
        // Stat.None is acceptable only because ItemDescription is overridden. BaseItem's automatic
        // stat description throws on it.
        get { return Stat.None; }
    }

    public override int PrimaryStatModifier
    {
        get { return 0; }
    }

    public override int CostInScraps
    {
        get { return 20; }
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
        get { return 60; }
    }

    public override int NumberOfUses
    {
        get { return 1; }
    }

    private const int AmountOfDamage = 18;

    public override UntranslatedText ItemDescription
    {
        get { return Text.Get("BombDescription", AmountOfDamage); }
    }

    public override void Use(IOngoingBattleState battle)
    {
        // Applies the same constant that the description shows, 18. NumberOfUses of 1 makes the
        // item single-use instead of BaseItem's infinite default.
        battle.DamageHP(AmountOfDamage);
    }
}
