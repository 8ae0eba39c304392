/*
 * A button handler that uses its Item in the Battle, blocks further item use, refreshes the damage
 * ranges and closes the item menu.
 */
using IxveVel.InternalGameCode;

public class BattleScreenItemsListButton : ButtonWithTooltipScript
{
    public ItemStateInternal Item;
    public OngoingBattleState Battle;

    private void OnClick()
    {
        Item.Use(Battle);
        Battle.DisableItems = true;
        Battle.UpdateDamageMinMaxValues();
        HideMenu();
    }

    private void HideMenu()
    {
        IxveVel.InternalGameCode.HUDBattleScreen.CloseItemButtonClick();
    }
}
