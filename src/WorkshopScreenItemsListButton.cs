/*
 * A grid entry holding one item, or null for the cancel entry; a click is forwarded to the parent
 * WorkshopScreenScript unless Disabled is set.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class WorkshopScreenItemsListButton : ButtonWithTooltipScript {
    public ItemStateInternal Item;
    public bool Disabled;

    void OnClick() {
        if (Disabled) {
            return;
        }
        GetComponentInParent<WorkshopScreenScript>().SelectItemFromGrid(this);
    }
}
