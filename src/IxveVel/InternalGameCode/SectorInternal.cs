/*
 * Represents one map sector: it gathers the sector's hotspots, derives its resource stats, tints
 * its sprites and turns mouse events into targeting or movement orders. Setup computes the bounds
 * of its sprites, Start gives the main hotspot a SectorHealthBar, and Update refreshes the
 * highlight every frame. Hotspots are found by scanning the scene for those linked to this sector,
 * and the main hotspot is cached once found. Current resource values come from the main hotspot's
 * rally progress measured against SectorStatResourcesMaxValue.
 */
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class SectorInternal : MonoBehaviour, IColliderMouseDownHit
    {
        /// <summary>
        /// A public field, so Unity serializes it and it can be filled in the Inspector;
        /// ActiveLinkedSectors reads it and drops missing and inactive entries.
        /// </summary>
        public List<SectorInternal> _linkedSectors = new List<SectorInternal>();

        private Sector _sector;
        private HotspotInternal _mainHotspot;
        private Bounds _sectorBoundaries;
        private bool _isHighlighted;
        private ChangeChildObjectsColorScope _highlightScope;

        public void Setup()
        {
            DebugUtils.Assert(SectorComponent != null, "SectorInternal '{0}' has no Sector component!", gameObject.name);

            // Starts as a zero-size box at the sector's position, which is kept if no sprite is
            // found. Otherwise the first renderer's bounds replace it and every other renderer,
            // including one on this object itself, is merged in.
            _sectorBoundaries = new Bounds(transform.position, Vector3.zero);
            bool first = true;
            foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
            {
                if (first) _sectorBoundaries = spriteRenderer.bounds;
                else _sectorBoundaries.Encapsulate(spriteRenderer.bounds);
                first = false;
            }
        }

        void Start()
        {
            HotspotInternal main = MainHotspot;
            if (main != null && main.GetComponent<SectorHealthBar>() == null)
            {
                // Added only if missing, so this call never gives the main hotspot a second health
                // bar.
                main.gameObject.AddComponent<SectorHealthBar>();
            }
            SpecialBuildingColliderWrapper.SetupForSector(this);
        }

        void Update()
        {
            // Refreshed every frame as well as on hover, since the drop-target state depends on
            // the current drag and target list.
            UpdateHighlight();
        }

        public Sector SectorComponent
        {
            get
            {
                if (_sector == null)
                {
                    _sector = GetComponent<Sector>();
                }
                return _sector;
            }
        }

        public HotspotInternal MainHotspot
        {
            get
            {
                // Only a found hotspot is cached. If none is of type MainSector, the scene is
                // scanned again on every access and null is returned.
                if (_mainHotspot == null)
                {
                    foreach (HotspotInternal hotspot in GetHotspots())
                    {
                        if (hotspot.HotspotType == HotspotType.MainSector)
                        {
                            _mainHotspot = hotspot;
                            break;
                        }
                    }
                }
                return _mainHotspot;
            }
        }

        private List<HotspotInternal> GetHotspots()
        {
            List<HotspotInternal> hotspots = new List<HotspotInternal>();
            // FindObjectsOfType returns only active objects, so hotspots on inactive objects are
            // not counted.
            foreach (HotspotInternal hotspot in FindObjectsOfType<HotspotInternal>())
            {
                if (hotspot.LinkedSector == this)
                {
                    hotspots.Add(hotspot);
                }
            }
            return hotspots;
        }

        public IEnumerable<SectorInternal> ActiveLinkedSectors
        {
            get
            {
                foreach (SectorInternal sector in _linkedSectors)
                {
                    if (sector != null && sector.gameObject.activeInHierarchy)
                    {
                        yield return sector;
                    }
                }
            }
        }

        public Workshop GetLinkedWorkshop()
        {
            foreach (HotspotInternal hotspot in GetHotspots())
            {
                // The first hotspot whose special building is a Workshop wins; null if none is.
                Workshop workshop = hotspot.SpecialBuilding as Workshop;
                if (workshop != null)
                {
                    return workshop;
                }
            }
            return null;
        }

        public Bounds SectorBoundaries
        {
            get { return _sectorBoundaries; }
        }

        #region Stats
        public int SectorStatBaseFood { get { return SectorComponent.SectorStatFood; } }
        public int SectorStatBaseLeadership { get { return SectorComponent.SectorStatLeadership; } }
        public int SectorStatBaseScraps { get { return SectorComponent.SectorStatScraps; } }

        public int SectorStatMaxFood { get { return SectorStatBaseFood; } }
        public int SectorStatMaxLeadership { get { return SectorStatBaseLeadership; } }
        public int SectorStatMaxScraps { get { return SectorStatBaseScraps; } }

        public int SectorStatCurrentFood { get { return GetCurrentResourceValue(SectorStatMaxFood); } }
        public int SectorStatCurrentLeadership { get { return GetCurrentResourceValue(SectorStatMaxLeadership); } }
        public int SectorStatCurrentScraps { get { return GetCurrentResourceValue(SectorStatMaxScraps); } }

        // rally points needed before the sector gives all its resources
        public int SectorStatResourcesMaxValue
        {
            // Returns zero when the sector gives nothing, otherwise one flat cost per sector or a
            // cost per resource point. With a cost of 3 and resources of 2, 1 and 1, the per-point
            // rule gives 12.
            get
            {
                int resourcePoints = SectorStatMaxFood + SectorStatMaxLeadership + SectorStatMaxScraps;
                if (resourcePoints == 0)
                {
                    return 0;
                }
                if (GameConfig.DoAllSectorsHaveTheSameResourcesCost)
                {
                    return GameConfig.LeadershipPointsNeededToGainAResourcePoint;
                }
                return GameConfig.LeadershipPointsNeededToGainAResourcePoint * resourcePoints;
            }
        }

        public int SectorStatResourcesGenerationCurrentValue
        {
            get { return MainHotspot.ResourcesGenerationCurrentValue; }
        }

        public int SectorStatDefenseCurrentValue
        {
            get { return MainHotspot.CurrentSectorHP; }
        }

        public int SectorStatDefenseMaxValue
        {
            get { return MainHotspot.MaxSectorHP; }
        }

        private int GetCurrentResourceValue(int maxValue)
        {
            // Nothing is produced unless the hotspot is Secured. A zero max returns here, which
            // also covers a rally max of zero caused by all resources being zero.
            if (maxValue == 0 || MainHotspot == null || MainHotspot.State != HotspotState.Secured)
            {
                return 0;
            }

            int rallyMax = SectorStatResourcesMaxValue;
            // Rally progress is clamped at the max; once it reaches the max, the full value is
            // given.
            int rally = Mathf.Min(SectorStatResourcesGenerationCurrentValue, rallyMax);
            if (rally >= rallyMax)
            {
                return maxValue;
            }
            // In one-shot mode nothing is given before the max is reached. Otherwise the share
            // grows by integer division: max food 4, rally max 12 and rally 5 give 4*5/12 = 1.
            if (GameConfig.DoResourcesUnlockInOneShot)
            {
                return 0;
            }
            return (maxValue * rally) / rallyMax;
        }
        #endregion

        #region Highlight
        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set
            {
                _isHighlighted = value;
                UpdateHighlight();
            }
        }

        // highlighted when hovered, or when the dragged characters can go there
        private void UpdateHighlight()
        {
            HotspotInternal main = MainHotspot;
            bool isEnemy = main != null && main.State == HotspotState.Enemy;
            // A drop target is a main hotspot listed in TargetHotspots while characters are being
            // dragged.
            bool isDropTarget = main != null && GameManager.IsInstantiated && CharacterTokenSelector.Instance.IsDraggingCharacters
                && GameManager.Instance.TargetHotspots != null && GameManager.Instance.TargetHotspots.Contains(main);

            Color? color = null;
            // Hover takes precedence over drop target, and each has separate colors for enemy and
            // other sectors.
            if (_isHighlighted)
            {
                color = isEnemy ? GeneralConfig.SectorHighlightEnemy : GeneralConfig.SectorHighlightNormal;
            }
            else if (isDropTarget)
            {
                color = isEnemy ? GeneralConfig.AdjacentSectorHighlightEnemy : GeneralConfig.AdjacentSectorHighlightNonEnemy;
            }

            // The scope is replaced only when the wanted color changes or no highlight is wanted.
            // Disposing the old one first means this sector never holds two scopes at once.
            if (_highlightScope != null && (color == null || _highlightScope.TargetColor != color.Value))
            {
                _highlightScope.Dispose();
                _highlightScope = null;
            }
            if (_highlightScope == null && color != null)
            {
                _highlightScope = new ChangeChildObjectsColorScope(gameObject, color.Value, Shader.Find("Sprites/Default"));
            }
        }

        #endregion

        #region IColliderMouseDownHit
        public void ColliderMouseDown(ClickType clickType)
        {
        }

        public void ColliderMouseClick(ClickType clickType)
        {
            // A left click while targeting a room selects this sector's main hotspot.
            if (clickType == ClickType.LeftClick && GameManager.Instance.MouseSelectionMode == MouseSelectionMode.TargetRoom)
            {
                GameManager.Instance.SetSelectedRoom(MainHotspot);
            }
        }

        public void ColliderMouseEnter()
        {
            IsHighlighted = true;
        }

        public void ColliderMouseExit()
        {
            IsHighlighted = false;
        }

        // dropped back on the sector they're in, the characters get the task wheel of their hotspot
        public bool ColliderMouseUp(ClickType clickType)
        {
            // Only a left-button release during a character drag in the PlayerActions phase is
            // handled; false reports it as not handled.
            if (clickType != ClickType.LeftClick || !CharacterTokenSelector.Instance.IsDraggingCharacters
                || GameManager.Instance.CurrentTurnPhase != TurnPhase.PlayerActions)
            {
                return false;
            }

            List<ICharacterState> people = GameManager.Instance.PeopleMoving;
            HotspotInternal currentHost = GetCommonHotspotInThisSector(people);
            // When every dragged person is on the same hotspot of this sector, the drag stops and
            // that hotspot's task wheel opens if it has options. The release counts as handled
            // even with no options.
            if (currentHost != null)
            {
                GameManager.Instance.StopPeopleDrag(false);
                TaskWheelInfo[] options = GameManager.GetAvailableActionsPopupOptions(people, currentHost);
                if (options.Length > 0)
                {
                    AvailableActionsPopup.Show(currentHost, options);
                }
                return true;
            }

            HotspotInternal target = MainHotspot;
            // Otherwise the people move to the main hotspot, but only if it is among the
            // GameManager's target hotspots.
            if (target != null && GameManager.Instance.TargetHotspots != null && GameManager.Instance.TargetHotspots.Contains(target))
            {
                GameManager.Instance.MovePeople(target);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the shared hotspot, or null if anyone is somewhere other than a hotspot of this
        /// sector, two people are on different hotspots, or the list is empty.
        /// </summary>
        private HotspotInternal GetCommonHotspotInThisSector(List<ICharacterState> people)
        {
            HotspotInternal host = null;
            foreach (ICharacterState person in people)
            {
                HotspotInternal location = ((CharacterStateInternal)person).Location as HotspotInternal;
                if (location == null || location.LinkedSector != this || (host != null && host != location))
                {
                    return null;
                }
                host = location;
            }
            return host;
        }

        public void ColliderMouseHover()
        {
        }
        #endregion
    }
}
