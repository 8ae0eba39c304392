/*
 * Awake builds both shield objects from a prefab. Update refreshes the visible one every frame
 * from the linked sector's stats and the tasks running on the hotspot, and passes the same values
 * to any sector overview under it. OnDestroy removes both shields.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    // On a sector's main hotspot: its two life shields in the dynamic HUD (allies' when secured, enemies' otherwise)
    public class SectorHealthBar : MonoBehaviour
    {
        private const string LifeShieldPrefabPath = "Prefab/UI/LifeShield";

        private HotspotInternal _hotspot;
        private LifeShieldScript _alliesShield;
        private LifeShieldScript _enemiesShield;
        private bool _shieldsStarted;

        public GameObject AlliesShield
        {
            get { return _alliesShield != null ? _alliesShield.gameObject : null; }
        }

        // a secured sector that enemies attack this turn
        public bool IsSectorVulnerable
        {
            get
            {
                // True only for a Secured hotspot that the GameManager lists at least one battle
                // for.
                return _hotspot != null && _hotspot.State == HotspotState.Secured
                    && GameManager.Instance.GetBattlesForSector(_hotspot).Count > 0;
            }
        }

        void Awake()
        {
            _hotspot = GetComponent<HotspotInternal>();
            _alliesShield = CreateShield(true);
            _enemiesShield = CreateShield(false);
        }

        /// <summary>
        /// Returns null when the prefab can't be loaded or no HotspotInternal is on this object;
        /// Update then does nothing for the life of the component.
        /// </summary>
        private LifeShieldScript CreateShield(bool isAllyShield)
        {
            GameObject prefab = Resources.Load(LifeShieldPrefabPath) as GameObject;
            if (prefab == null || _hotspot == null)
            {
                return null;
            }

            GameObject go = (GameObject)Instantiate(prefab);
            go.name = string.Format("{0}_{1}", isAllyShield ? "AlliesShield" : "EnemiesShield", gameObject.name);
            if (HUDGeneral.HUDUIRootDynamicZoom != null)
            {
                // Without a zoom root, the shield stays at the scene root.
                go.transform.parent = HUDGeneral.HUDUIRootDynamicZoom.transform;
            }

            LifeShieldScript[] scripts = go.GetComponents<LifeShieldScript>();
            // A script already on the prefab is reused and its prefab settings kept; otherwise one
            // is added.
            LifeShieldScript shield = scripts.Length > 0 ? scripts[0] : go.AddComponent<LifeShieldScript>();
            shield.IsAllyShield = isAllyShield;
            shield.attachedSector = _hotspot.LinkedSector;

            UIFollowTarget[] followers = go.GetComponents<UIFollowTarget>();
            UIFollowTarget follow = followers.Length > 0 ? followers[0] : go.AddComponent<UIFollowTarget>();
            // The shield tracks this hotspot's transform on screen.
            follow.target = transform;
            return shield;
        }

        void Update()
        {
            if (_hotspot == null || _alliesShield == null || _enemiesShield == null || !GameManager.Instance.GameStarted)
            {
                return;
            }
            // The first frame that passes the checks only sets the flag; values are pushed from
            // the next frame on.
            if (!_shieldsStarted)
            {
                // the shields set up their widgets in their Start, which runs before their first frame
                _shieldsStarted = true;
                return;
            }

            bool isSecured = _hotspot.State == HotspotState.Secured;
            _alliesShield.gameObject.SetActive(isSecured);
            _enemiesShield.gameObject.SetActive(!isSecured);

            SectorInternal sector = _hotspot.LinkedSector;
            LifeShieldScript.SetupLifeShieldInfo info = new LifeShieldScript.SetupLifeShieldInfo();
            // The resource bar sums current over max across food, leadership and scraps. It uses
            // the food color if the sector has any food, else scraps, else leadership.
            info.MinResourcesValue = sector.SectorStatCurrentFood + sector.SectorStatCurrentLeadership + sector.SectorStatCurrentScraps;
            info.MaxResourcesValue = sector.SectorStatMaxFood + sector.SectorStatMaxLeadership + sector.SectorStatMaxScraps;
            info.CurrentDefense = sector.SectorStatDefenseCurrentValue;
            info.MaxDefense = sector.SectorStatDefenseMaxValue;
            info.CurrentLeadership = sector.SectorStatResourcesGenerationCurrentValue;
            info.MaxLeadership = sector.SectorStatResourcesMaxValue;
            info.resourceBarColor = sector.SectorStatMaxFood > 0 ? GeneralConfig.FoodProgressBarColor
                : sector.SectorStatMaxScraps > 0 ? GeneralConfig.ScrapsProgressBarColor : GeneralConfig.LeadershipProgressBarColor;

            FortifyMapTask fortify = _hotspot.GetEnabledTaskBeingPerformed<FortifyMapTask>();
            if (fortify != null)
            {
                info.IsFortifying = true;
                // Only the defense that fits is previewed: with 6 of 10 defense and a
                // fortification adding 7, ModDefense is 4.
                info.ModDefense = Mathf.Min(fortify.FortificationPointsAdded, info.MaxDefense - info.CurrentDefense);
            }
            GainSectorWithLeadershipMapTask rally = _hotspot.GetEnabledTaskBeingPerformed<GainSectorWithLeadershipMapTask>();
            if (rally != null)
            {
                // The rally preview is capped the same way, at the leadership still missing.
                info.ModLeadership = Mathf.Min(rally.LeadershipPointsAdded, info.MaxLeadership - info.CurrentLeadership);
            }

            // Fog hides the top bar and is also passed to the enemies' shield.
            bool displayTopBar = !_hotspot.IsFoggy;
            LifeShieldScript shield = isSecured ? _alliesShield : _enemiesShield;
            if (isSecured)
            {
                // The allies' shield shows the combined HP of the people at the hotspot; the
                // enemies' shield shows the total enemy strength there.
                int defenders = StatUtils.GetCombinedHP(FloorManager.GetPeopleDefendingOrAttackingSector(_hotspot));
                _alliesShield.SetValues(info, defenders, displayTopBar, false);
            }
            else
            {
                _enemiesShield.SetValues(info, _hotspot.EnemiesInSector.GetTotalStrengthForAllBattleTypes(), displayTopBar, _hotspot.IsFoggy);
            }

            // the shield's sector overview, while it is opened, shows the same values and the sector's resources
            foreach (SectorOverviewScript overview in shield.GetComponentsInChildren<SectorOverviewScript>())
            {
                overview.DrawResourcesScreen(sector);
                overview.SetValues(info);
            }
        }

        void OnDestroy()
        {
            // The shields are parented to the HUD rather than to this object, so they must be
            // destroyed here or they would outlive the sector.
            if (_alliesShield != null) Destroy(_alliesShield.gameObject);
            if (_enemiesShield != null) Destroy(_enemiesShield.gameObject);
        }
    }
}
