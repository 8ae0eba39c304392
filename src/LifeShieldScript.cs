/*
 * Drives a sector's shield widget: a centre label with the defenders' points, plus a top bar
 * holding a fortification bar and one of three leadership/resource layouts. Start resolves each
 * child by path, swaps resource icon sprites for textures and picks the ally or enemy shield from
 * IsAllyShield. It then calls SetValues with empty data so the top bar starts hidden. SetValues
 * chooses the enemy, compact or full layout, fills its labels and hands the chosen widgets to the
 * static SetupBars, which sets slider fills and visibility. SectorOverviewScript shares SetupBars
 * for its defense sliders.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class LifeShieldScript : MonoBehaviour {
  private UILabel _lifeLabel;

  private GameObject _allyShield; // Displayed when we have enough Leadership
  private GameObject _enemyShield; // Displayed when we don't have enough Leadership

  private GameObject _sectorInfo;
  private GameObject _fortifyProgress;
  private UILabel _fortifyLabel;
  private UILabel _fortifyModifierLabel;
  private UISprite _fortifySliderOverlayBlueOnTop;
  private UISprite _fortifySliderOverlayRed;
  private UISprite _fortifySliderOverlayBlueUnder;
  private UISprite _fortifySliderOverlayGreen;

  // Stuffs for the leadership/resources bar
  private GameObject _leadershipObjectFull; // Displayed when we have a shield AND a different resource for this sector
  private GameObject _leadershipObjectEnemy; // Displayed when we don't have enough Leadership (hence no shield) and we have a different resource for this sector
  private GameObject _leadershipObjectCompact; // Displayed when we have a shield AND the same resource for this sector
  private UILabel _leadershipLabelFull;
  private UILabel _leadershipLabelEnemy;
  private UILabel _leadershipLabelCompact;
  private UITexture _resourceIconTextureFull;
  private UITexture _resourceIconTextureEnemy;
  private UITexture _resourceIconTextureCompact;
  private UILabel _rallyModifierLabel;
  private GameObject _rallyProgressBar;
  private UILabel _rallyProgressLabel;
  private UISprite _rallySliderOverlayYellow;
  private UISprite _rallySliderOverlayGreen;

  /// <summary>
  /// Read in Start to choose the shield graphic and in each SetValues to choose the leadership
  /// layout; changing it after Start does not swap the shield graphics.
  /// </summary>
  public bool IsAllyShield;
  
  private GameObject _fortificationGlow;
  private GameObject _rallyGlow;

  public SectorInternal attachedSector;

  /// <summary>
  /// Last visibility applied to _sectorInfo by GracefulHUDDegradation, so the object is only
  /// toggled when the value changes.
  /// </summary>
  private bool _displayTopBar = true;

  public static readonly Color RESOURCE_GRAYED_OUT_COLOR = new Color(0.6f, 0.6f, 0.6f);

  /// <summary>
  /// Returns the UITexture on t. If there is none but a UISprite exists, the sprite is removed with
  /// DestroyImmediate, so it is gone at once rather than at frame end, and a UITexture is added at
  /// the same depth. Returns null when t has neither widget.
  /// </summary>
  public static UITexture FindUITextureAndReplaceUISprite(Transform t) {
    UITexture uiTexture = t.GetComponent<UITexture>();
    if (uiTexture == null) {
      var uiSprite = t.GetComponent<UISprite>();
      if (uiSprite != null) {
        int spriteDepht = uiSprite.depth;
        DestroyImmediate(uiSprite);
        uiTexture = t.gameObject.AddComponent<UITexture>();
        uiTexture.depth = spriteDepht;
      }
    }
    return uiTexture;
  }

  // Useful when using a script for the UI (LifeShite script) -> avoid a GameObject.Find
  void Start() {
    // Every lookup below assumes this exact child hierarchy; a missing path makes the following
    // gameObject or GetComponent access throw NullReferenceException.
    _allyShield = transform.Find("Panel/ALLY_shield").gameObject;
    _enemyShield = transform.Find("Panel/ENEMY_shield").gameObject;

    _sectorInfo = transform.Find("Panel/Sector_info").gameObject;
    var lifeLbl = transform.Find("Panel/Label").gameObject;
    _lifeLabel = lifeLbl.GetComponent<UILabel>();

    _fortifyProgress = _sectorInfo.transform.Find("Fortify_progress").gameObject;
    var lbl = _fortifyProgress.transform.Find("Label").gameObject;
    _fortifyLabel = lbl.GetComponent<UILabel>();
    _fortifyModifierLabel = _fortifyProgress.transform.Find("ModifierLabel").gameObject.GetComponent<UILabel>();

    var fortifyProgress = _sectorInfo.transform.Find("Fortify_progress").gameObject;
    _fortifySliderOverlayBlueOnTop = fortifyProgress.transform.Find("OverlayBlueOnTop").GetComponent<UISprite>();
    _fortifySliderOverlayRed = fortifyProgress.transform.Find("OverlayRed").GetComponent<UISprite>();
    _fortifySliderOverlayBlueUnder = fortifyProgress.transform.Find("OverlayBlueUnder").GetComponent<UISprite>();
    _fortifySliderOverlayBlueUnder.gameObject.SetActive(false);
    _fortifySliderOverlayGreen = fortifyProgress.transform.Find("OverlayGreen").GetComponent<UISprite>();

    _leadershipObjectFull = _sectorInfo.transform.Find("Rally_progress").gameObject;
    _leadershipLabelFull = _leadershipObjectFull.transform.Find("Label").GetComponent<UILabel>();
    _resourceIconTextureFull = FindUITextureAndReplaceUISprite(_leadershipObjectFull.transform.Find("RessourceIcon"));
    _leadershipObjectEnemy = _sectorInfo.transform.Find("RessourceEnemy").gameObject;
    _leadershipLabelEnemy = _leadershipObjectEnemy.transform.Find("Label").GetComponent<UILabel>();
    _resourceIconTextureEnemy = FindUITextureAndReplaceUISprite(_leadershipObjectEnemy.transform.Find("RessourceIcon"));
    _leadershipObjectCompact = _sectorInfo.transform.Find("RessourceComplete").gameObject;
    _leadershipLabelCompact = _leadershipObjectCompact.transform.Find("Label").GetComponent<UILabel>();
    _resourceIconTextureCompact = FindUITextureAndReplaceUISprite(_leadershipObjectCompact.transform.Find("RessourceIcon"));
    _rallyProgressBar = _leadershipObjectFull.transform.Find("ProgressBar").gameObject;
    _rallyProgressLabel = _leadershipObjectFull.transform.Find("ProgressBar/ProgressLabel").GetComponent<UILabel>();
    _rallySliderOverlayYellow = _leadershipObjectFull.transform.Find("ProgressBar/OverlayYellow").GetComponent<UISprite>();
    _rallySliderOverlayGreen = _leadershipObjectFull.transform.Find("ProgressBar/OverlayGreen").GetComponent<UISprite>();
    _rallyModifierLabel = _leadershipObjectFull.transform.Find("ProgressBar/ModifierLabel").gameObject.GetComponent<UILabel>();

    _fortificationGlow = fortifyProgress.transform.Find("FortificationGlow").gameObject;
    _rallyGlow = _leadershipObjectFull.transform.Find("ProgressBar/RallyGlow").gameObject;

    // Exactly one shield graphic is active, and enemy shields never show fortification progress.
    _allyShield.SetActive(IsAllyShield);
    _enemyShield.SetActive(!IsAllyShield);

    if (!IsAllyShield) {
      _fortifyProgress.SetActive(false);
    }

    // Empty info with displayTopBar false sets the label to 0 and hides the sector info, either
    // through GracefulHUDDegradation or the else branch of SetValues.
    SetValues(default(SetupLifeShieldInfo), 0, false, false);
  }

  /// <summary>
  /// Bundles the data with the widgets SetupBars should drive; the rally fields may be null, and
  /// then the rally part is skipped.
  /// </summary>
  public struct SetupBarsInfo {
    public SetupLifeShieldInfo SectorInfo;
    public UISprite defSliderBlue;
    public UISprite defSliderRed;
    public UISprite defSliderGreen;
    public GameObject rallyGameObject;
    public UISprite rallySliderYellow;
    public UISprite rallySliderGreen;
    public UITexture resourceIcon;
  }

  /// <summary>
  /// Values for one sector's bars. A default instance has zero maxima, which makes SetupBars hide
  /// the defense sliders and the rally object.
  /// </summary>
  public struct SetupLifeShieldInfo {
    public bool IsFortifying;

    public int MinResourcesValue;
    public int MaxResourcesValue;

    public int CurrentDefense;
    public int MaxDefense;
    public int ModDefense;

    public int CurrentLeadership;
    public int MaxLeadership;
    public int ModLeadership;

    public Texture resourceTexture;
    public Color resourceBarColor;
  }

  /// <summary>
  /// Fills are fractions of MaxDefense and MaxLeadership, and a zero maximum hides the matching
  /// widgets instead of dividing by zero.
  /// </summary>
  public static void SetupBars(SetupBarsInfo info) {
    //Shieldbar
    //current defense level
    if (info.SectorInfo.MaxDefense == 0) {
      info.defSliderBlue.gameObject.SetActive(false);
      info.defSliderRed.gameObject.SetActive(false);
      info.defSliderGreen.gameObject.SetActive(false);
    } else {
      //Green Bar
      if (info.SectorInfo.ModDefense >= 0) {
        info.defSliderGreen.gameObject.SetActive(true);
        var greenValue = Mathf.Min(info.SectorInfo.MaxDefense,
                                   info.SectorInfo.CurrentDefense + info.SectorInfo.ModDefense);
        info.defSliderGreen.fillAmount = greenValue / (float)info.SectorInfo.MaxDefense;
      } else {
        info.defSliderGreen.gameObject.SetActive(false);
      }

      info.defSliderBlue.gameObject.SetActive(true);
      // With a negative modifier, red keeps the current level and blue drops to the reduced one,
      // floored at zero. For example, current 6, mod -4, max 10 gives red 0.6 and blue 0.2, so the
      // 0.2 to 0.6 span shows the loss. Otherwise blue equals current and red is hidden.
      var reducedDefense = info.SectorInfo.ModDefense < 0;
      info.defSliderRed.gameObject.SetActive(reducedDefense);
      info.defSliderRed.fillAmount = info.SectorInfo.CurrentDefense / (float)info.SectorInfo.MaxDefense;
      var blueValue = info.SectorInfo.CurrentDefense;
      if(reducedDefense) {
        blueValue = Mathf.Max(0, info.SectorInfo.CurrentDefense + info.SectorInfo.ModDefense);
      }
      info.defSliderBlue.fillAmount = blueValue / (float)info.SectorInfo.MaxDefense;
    }

    // This is whichever leadership layout SetValues picked. A zero MaxLeadership hides it even
    // though SetValues has just activated it.
    if(info.rallyGameObject != null) {
      if (info.SectorInfo.MaxLeadership == 0) {
        info.rallyGameObject.SetActive(false);
      }
      else {
        info.rallyGameObject.SetActive(true);

        if (info.resourceIcon != null) {
          info.resourceIcon.mainTexture = info.SectorInfo.resourceTexture;
        }
        // Yellow Bar Part
        if (info.rallySliderGreen != null) {
          info.rallySliderYellow.gameObject.SetActive(true);
          info.rallySliderYellow.color = info.SectorInfo.resourceBarColor;

          info.rallySliderGreen.gameObject.SetActive(true); // Ralley Bar Color
          info.rallySliderGreen.color = new Color(0f, 159 / 255.0f, 157 / 255.0f);
          // Yellow shows current leadership in the sector's resource colour, and teal green shows
          // current plus modifier capped at max: current 4, mod 2, max 10 gives 0.4 and 0.6.
          info.rallySliderYellow.fillAmount = info.SectorInfo.CurrentLeadership / (float)info.SectorInfo.MaxLeadership;

          // Green
          var greenValue = Mathf.Min(info.SectorInfo.MaxLeadership, info.SectorInfo.CurrentLeadership + info.SectorInfo.ModLeadership);
          info.rallySliderGreen.fillAmount = greenValue / (float)info.SectorInfo.MaxLeadership;
        }
      }
    }
  }

  /// <summary>
  /// Forces the top bar off when the camera is zoomed out to an ortho size of 70 or more, and does
  /// nothing while no GameManager exists.
  /// </summary>
  void GracefulHUDDegradation(bool displayTopBar) {
    if(GameManager.IsInstantiated) {
      displayTopBar &= GameManager.Instance.CameraOrthoSize < 70f;
      if(displayTopBar != _displayTopBar) {
        _sectorInfo.SetActive(displayTopBar);
        _displayTopBar = displayTopBar;
      }
    }
  }

  /// <summary>
  /// questionMark replaces the defender count with ??. With displayTopBar true, labels and bars are
  /// refreshed even if GracefulHUDDegradation has just hidden them, so they are current when the
  /// camera zooms back in.
  /// </summary>
  public void SetValues(SetupLifeShieldInfo info, int defendersPoints, bool displayTopBar, bool questionMark) {
    if(questionMark) {
      _lifeLabel.text = "??";
    } else {
      _lifeLabel.text = string.Format("{0}", defendersPoints);
    }

    GracefulHUDDegradation(displayTopBar);

    if (displayTopBar) {
      _fortifyLabel.text = string.Format("{0}/{1}", info.CurrentDefense, info.MaxDefense);

      if (info.ModDefense == 0) {
        _fortifyModifierLabel.text = "-";
      } else {
        // This format gives an explicit sign: 3 becomes +3 and -2 stays -2; zero was already shown
        // as - above.
        _fortifyModifierLabel.text = info.ModDefense.ToString("+#;-#;0");
      }

      GameObject leadershipObject; // Only one of the three leadership objects should be displayed afterwards!
      UITexture resourceTexture;
      Color resourceColor;

      UISprite rallySliderYellow = null;
      UISprite rallySliderGreen = null;
      // Enemy sectors always use the enemy layout. Ally sectors use the compact layout when the
      // resource range is a single value (min equals max), otherwise the full layout with the
      // rally bar.
      if (!IsAllyShield) {
        _leadershipLabelEnemy.text = string.Format("+{0}", info.MaxResourcesValue);
        leadershipObject = _leadershipObjectEnemy;
        resourceTexture = _resourceIconTextureEnemy;
        resourceColor = Color.white;

        _leadershipObjectFull.SetActive(false);
        _leadershipObjectCompact.SetActive(false);
        _leadershipObjectEnemy.SetActive(true);
      }
      else if (info.MinResourcesValue == info.MaxResourcesValue) {
        // If it's an ally shield, and has one resource only, there are two cases: the only resource is the same as the sector stat (compact), or not (full)
        _leadershipLabelCompact.text = string.Format("+{0}", info.MaxResourcesValue);
        leadershipObject = _leadershipObjectCompact;
        resourceTexture = _resourceIconTextureCompact;
        resourceColor = Color.white;

        _leadershipObjectFull.SetActive(false);
        _leadershipObjectCompact.SetActive(true);
        _leadershipObjectEnemy.SetActive(false);
      }
      else {
        _leadershipLabelFull.text = string.Format("+{0}", info.MaxResourcesValue);
        _leadershipLabelFull.color = RESOURCE_GRAYED_OUT_COLOR;
        leadershipObject = _leadershipObjectFull;
        resourceTexture = _resourceIconTextureFull;
        _rallyProgressLabel.text = string.Format("{0}/{1}", info.CurrentLeadership, info.MaxLeadership);
        // Only a positive leadership modifier is shown; zero or a negative value gives -.
        _rallyModifierLabel.text = info.ModLeadership > 0
          ? string.Format("+{0}", info.ModLeadership)
          : "-";
        // The progress bar is hidden when there is neither current leadership nor a positive
        // modifier.
        _rallyProgressBar.SetActive(info.CurrentLeadership > 0 || info.ModLeadership > 0);

        rallySliderYellow = _rallySliderOverlayYellow;
        rallySliderGreen = _rallySliderOverlayGreen;
        resourceColor = RESOURCE_GRAYED_OUT_COLOR;

        _leadershipObjectFull.SetActive(true);
        _leadershipObjectCompact.SetActive(false);
        _leadershipObjectEnemy.SetActive(false);
      }

      var setupBarsInfo = new SetupBarsInfo() {
        SectorInfo = info,
        defSliderBlue = _fortifySliderOverlayBlueOnTop,
        defSliderRed = _fortifySliderOverlayRed,
        defSliderGreen = _fortifySliderOverlayGreen,
        rallyGameObject = leadershipObject,
        rallySliderYellow = rallySliderYellow,
        rallySliderGreen = rallySliderGreen,
        resourceIcon = resourceTexture,
      };
      // The icon colour is set here and its texture in SetupBars: white for the enemy and compact
      // layouts, gray for the full one.
      setupBarsInfo.resourceIcon.color = resourceColor;
      SetupBars(setupBarsInfo);

      // The fortification glow follows IsFortifying, and the rally glow shows only with a positive
      // leadership modifier.
      _fortificationGlow.SetActive(info.IsFortifying);
      _rallyGlow.SetActive(info.ModLeadership > 0);
    } else {
      // Hides the sector info directly, which also covers the case where no GameManager exists and
      // GracefulHUDDegradation changed nothing.
      _sectorInfo.SetActive(false);
    }
  }
}
