/*
 * Clicking hides the small sector overview, which is this button's parent object, and reactivates
 * the sibling 'Arrow Up' object found under the grandparent, so the two form a toggle pair with
 * SectorOverviewOpenButton.
 */
using IxveVel.Public;
using UnityEngine;

public class SectorOverviewCloseButton : MonoBehaviour {
    private GameObject _arrowUp;
    private GameObject _smallOverview;

    void Start() {
        _arrowUp = gameObject.transform.parent.parent.Find("Arrow Up").gameObject;
        DebugUtils.Assert(_arrowUp != null, "could not find 'Arrow Up' object.");

        _smallOverview = gameObject.transform.parent.gameObject;
        DebugUtils.Assert(_smallOverview != null, "could not find 'Small Overview' object.");
    }

    void OnClick() {
        CloseOverview();
    }

    void CloseOverview() {
        _arrowUp.SetActive(true);
        _smallOverview.SetActive(false);
    }
}
