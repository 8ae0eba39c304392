/*
 * Clicking hides this 'Arrow Up' button itself and shows its sibling 'SmallOverview', reversing
 * SectorOverviewCloseButton; both objects are looked up once in Start.
 */
using IxveVel.Public;
using UnityEngine;

public class SectorOverviewOpenButton : MonoBehaviour {
    private GameObject _arrowUp;
    private GameObject _smallOverview;

    void Start() {
        _arrowUp = gameObject;
        DebugUtils.Assert(_arrowUp != null, "could not find 'Arrow Up' object.");

        _smallOverview = _arrowUp.transform.parent.Find("SmallOverview").gameObject;
        DebugUtils.Assert(_smallOverview != null, "could not find 'Small Overview' object.");
    }

    void OnClick() {
        OpenOverview();
    }

    void OpenOverview() {
        _arrowUp.SetActive(false);
        _smallOverview.SetActive(true);
    }
}
