/*
 * Shared base for all items. Subclasses supply fixed data through abstract and virtual properties.
 * The base turns that data into a description, an equip check against a character and a default
 * Use that only consumables are expected to replace. ItemDescription picks an armor line, a stat
 * line or null, based on AutoDescription, ArmorFactor and PrimaryStatModified. The per-instance
 * IItemState is kept in a field marked DoNotPersist and is reached through ItemState.
 */
using System;
using IxveVel.Public;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class BaseItem : IGameplayElementLogic, IItemLogic
{
    public const int INFINITE_NUMBER_OF_USES = -1;

    [DoNotPersist]
    private IItemState _itemState;

    protected BaseItem()
    {
    }

    // Label
    public abstract UntranslatedText DisplayName { get; }
    public abstract Texture2D ItemImage { get; }

    public IItemState ItemState
    {
        get { return _itemState; }
        set { _itemState = value; }
    }

    public virtual UntranslatedText ItemDescription
    {
        get
        {
            if (AutoDescription)
            {
                // Armor takes priority over the stat line: a nonzero ArmorFactor returns the armor
                // text. The assert expects PrimaryStatModifier to be 0 in that case, as with
                // ChainShirt, which has factor 4 and modifier 0.
                if (ArmorFactor != 0)
                {
                    DebugUtils.Assert(PrimaryStatModifier == 0, "Armor that modify other attributes should not have AutoDescription=true!");
                    return Text.Get("AutoDescriptionArmor", ArmorFactor);
                }

                UntranslatedText statName;
                switch (PrimaryStatModified)
                {
                    case Stat.Combat:
                        statName = Text.Get("ItemAutoDescriptionCombat");
                        break;
                    case Stat.Leadership:
                        statName = Text.Get("ItemAutoDescriptionCharisma");
                        break;
                    case Stat.Mechanics:
                        statName = Text.Get("ItemAutoDescriptionMech");
                        break;
                    case Stat.Medicine:
                        statName = Text.Get("ItemAutoDescriptionAcademic");
                        break;
                    default:
                        // Stat.None and any other unlisted stat throw here. An item with
                        // AutoDescription true and no armor must therefore modify one of these
                        // four stats.
                        throw new Exception("Unhandled stat!");
                }

                return Text.Get("ItemAutoDescription", PrimaryStatModifier, statName.Translate());
            }

            // Items with AutoDescription off get no description unless they override this
            // property, as the bombs do.
            return null;
        }
    }

    public virtual int ArmorFactor { get { return 0; } }

    public virtual bool CanBeEquipedOnCharacter(ICharacterState character)
    {
        bool requestEquipOnCharacter = EquipSlot == EquipSlot.CharacterOneSlot || EquipSlot == EquipSlot.CharacterTwoSlots;
        // Only the two character slot kinds can qualify. When multi-equip is off, the item is
        // refused if the character already has an item of the same runtime type equipped.
        if (requestEquipOnCharacter && !CanMultiEquip)
        {
            requestEquipOnCharacter = character.GetEquippedItem(GetType()) == null;
        }

        return requestEquipOnCharacter;
    }

    public virtual int NumberOfUses
    {
        get { return INFINITE_NUMBER_OF_USES; }
    }

    public virtual void Use(IOngoingBattleState battle)
    {
        DebugUtils.Assert(ItemType == ItemType.BattleConsumable, "Trying to use a non-BattleConsumable item!");
        // Consumables must override Use. Reaching this base version throws even when the assert
        // passes.
        throw new Exception("Trying to use an item which usage is not implemented!");
    }

    public bool CanMergeUses { get { return true; } }

    public abstract ItemType ItemType { get; }

    public abstract EquipSlot EquipSlot { get; }

    public virtual bool CanMultiEquip
    {
        get
        {
            return false;
        }
    }

    public abstract Stat PrimaryStatModified { get; }

    public abstract int PrimaryStatModifier { get; }  
    public virtual bool AutoDescription { get { return false; } }

    public abstract bool CanBeCrafted { get; }
    public abstract MapLevels MapLevelWhereBlueprintIsFound { get; }
    public abstract int CraftingProgressionPoints { get; }
    public abstract int CostInScraps { get; }
}
