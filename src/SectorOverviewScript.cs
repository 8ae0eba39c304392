/*
 * Shows a sector's fortification bar and its leadership, food and scraps figures in an overview
 * panel. Start caches the labels and sliders by child path and then shows empty values. SetValues
 * reuses LifeShieldScript.SetupBars with only the defense sliders, so the rally part is skipped.
 * DrawResourcesScreen writes the three resource labels from the sector's stats.
 */
using UnityEngine;
using IxveVel.InternalGameCode;

public class SectorOverviewScript : MonoBehaviour {
  private UILabel _fortifyLabel;

  private UILabel _foodResourcesUI;
  private UILabel _leadershipResourcesUI;
  private UILabel _scrapsResourcesUI;

  private UISprite _fortifySliderOverlayBlueOnTop;
  private UISprite _fortifySliderOverlayRed;
  private UISprite _fortifySliderOverlayGreen;    

  void Start() {
    GameObject fortifyProgress = transform.Find("Fortify_progress").gameObject;
    GameObject lbl = transform.Find("Fortify_progress/Label").gameObject;
    _fortifyLabel = lbl.GetComponent<UILabel>();
    _fortifySliderOverlayBlueOnTop = fortifyProgress.transform.Find("OverlayBlueOnTop").GetComponent<UISprite>();
    _fortifySliderOverlayRed = fortifyProgress.transform.Find("OverlayRed").GetComponent<UISprite>();
    _fortifySliderOverlayGreen = fortifyProgress.transform.Find("OverlayGreen").GetComponent<UISprite>();

    GameObject foodResourcesLabel = transform.Find("Resources/FoodResources").gameObject;
    _foodResourcesUI = foodResourcesLabel.GetComponent<UILabel>();

    GameObject leadershipResourcesLabel = transform.Find("Resources/LeadershipResources").gameObject;
    _leadershipResourcesUI = leadershipResourcesLabel.GetComponent<UILabel>();

    GameObject scrapsResourcesLabel = transform.Find("Resources/ScrapsResources").gameObject;
    _scrapsResourcesUI = scrapsResourcesLabel.GetComponent<UILabel>();

    // Default info shows 0/0 and, because MaxDefense is zero, hides all three defense sliders.
    SetValues(default(LifeShieldScript.SetupLifeShieldInfo));
  }

  /// <summary>
  /// A capacity of zero shows just 0; otherwise the text is exploited over capacity, such as 2/5.
  /// </summary>
  string GetResourcesString(int sectorCapacity, int exploitedValue, bool isNotOwned) {
    if(sectorCapacity == 0) {
      return "0";
    }

    return string.Format("{0}/{1}", exploitedValue, sectorCapacity);
  }

  public void DrawResourcesScreen(SectorInternal sector) {
    // A sector counts as not owned unless its main hotspot is Secured.
    bool isNotOwned = sector.MainHotspot.State != HotspotState.Secured;

    _leadershipResourcesUI.text = GetResourcesString(sector.SectorStatMaxLeadership, sector.SectorStatCurrentLeadership, isNotOwned);
    _foodResourcesUI.text = GetResourcesString(sector.SectorStatMaxFood, sector.SectorStatCurrentFood, isNotOwned);
    _scrapsResourcesUI.text = GetResourcesString(sector.SectorStatMaxScraps, sector.SectorStatCurrentScraps, isNotOwned);
  }

  public void SetValues(LifeShieldScript.SetupLifeShieldInfo shieldInfo) { 
    _fortifyLabel.text = string.Format("{0}/{1}", shieldInfo.CurrentDefense, shieldInfo.MaxDefense);

    // With no rallyGameObject set, SetupBars skips the leadership bar entirely.
    var setupBarsInfo = new LifeShieldScript.SetupBarsInfo {
      SectorInfo = shieldInfo,
      defSliderBlue = _fortifySliderOverlayBlueOnTop,
      defSliderRed = _fortifySliderOverlayRed,
      defSliderGreen = _fortifySliderOverlayGreen
    };
    LifeShieldScript.SetupBars(setupBarsInfo);
  }
}
