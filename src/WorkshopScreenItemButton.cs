/*
 * Clicking the item slot asks the nearest parent WorkshopScreenScript to show or hide its list of
 * craftable items.
 */
using UnityEngine;

public class WorkshopScreenItemButton : ButtonWithTooltipScript {

    public void OnClick() {
        ToggleItemsPanel();
    }

    private void ToggleItemsPanel() {
        WorkshopScreenScript workshopScreenScript = GetComponentInParent<WorkshopScreenScript>();
        workshopScreenScript.ToggleItemsPanel();
    }
}
