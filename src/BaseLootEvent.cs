/*
 * Gives subclasses item-reward helpers: the item's display name and image for report screens,
 * adding a created copy of the item to the global inventory, and unlocking its blueprint. Every
 * helper reads ItemToLoot, so it must be set before Trigger runs.
 */
using UnityEngine;

using IxveVel.InternalGameCode;
using IxveVel.Public;

public abstract class BaseLootEvent : BaseRandomEvent, IRandomEvent
{
    protected BaseLootEvent()
    {
    }

    public IItemLogic ItemToLoot { get; set; }

    protected UntranslatedText GetItemDisplayName()
    {
        return ItemToLoot.DisplayName;
    }

    protected Texture GetItemImage()
    {
        return ItemToLoot.ItemImage;
    }

    protected void LootAndAddToBlueprints()
    {
        LootOnly();
        GainBlueprintOnly();
    }

    protected void LootOnly()
    {
        GameState.Instance.CreateItemAndAddItemToGlobalInventory(ItemToLoot);
    }

    protected void GainBlueprintOnly()
    {
        GameConfig.FindBlueprint(ItemToLoot);
    }
}
