/*
 * Gives a special building on the map a component that reacts to the pointer on behalf of its
 * hotspot. SetupForSector finds the hotspots of one sector and gives each linked building one
 * wrapper, calling Setup so the wrapper knows its hotspot. Entering the building starts a colour
 * highlight and leaving ends it. A left click either picks the hotspot as the target room or,
 * during player actions, opens a secured building. A drop on the building is passed to the
 * hotspot's sector.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    // Mouse target of a special building (tavern, workshop...) on the map
    public class SpecialBuildingColliderWrapper : MonoBehaviour, IColliderMouseDownHit
    {
        private HotspotInternal _hotspot;
        private ChangeChildObjectsColorScope _highlightScope;

        public void Setup(HotspotInternal hotspot)
        {
            _hotspot = hotspot;
        }

        public static void SetupForSector(SectorInternal sector)
        {
            foreach (HotspotInternal hotspot in FindObjectsOfType<HotspotInternal>())
            {
                GameObject building = hotspot.HotspotComponent.LinkedObject;
                // Skips hotspots of other sectors, of other types or without a linked object; the
                // GetComponents check stops a repeated call from adding a second wrapper to a
                // building.
                if (hotspot.LinkedSector == sector && hotspot.HotspotType == HotspotType.SpecialBuilding && building != null
                    && building.GetComponents<SpecialBuildingColliderWrapper>().Length == 0)
                {
                    building.AddComponent<SpecialBuildingColliderWrapper>().Setup(hotspot);
                }
            }
        }

        public void Highlight(bool highlighted)
        {
            // The null checks make repeated calls with the same value do nothing, so at most one
            // scope exists and it is disposed once.
            if (highlighted && _highlightScope == null)
            {
                _highlightScope = new ChangeChildObjectsColorScope(gameObject, GeneralConfig.SpecialBuildingsHighlight, Shader.Find("Sprites/Default"));
            }
            else if (!highlighted && _highlightScope != null)
            {
                _highlightScope.Dispose();
                _highlightScope = null;
            }
        }

        public void ColliderMouseDown(ClickType clickType)
        {
        }

        public void ColliderMouseClick(ClickType clickType)
        {
            // Other buttons, and a wrapper never given a hotspot through Setup, do nothing.
            if (clickType != ClickType.LeftClick || _hotspot == null)
            {
                return;
            }

            if (GameManager.Instance.MouseSelectionMode == MouseSelectionMode.TargetRoom)
            {
                GameManager.Instance.SetSelectedRoom(_hotspot);
            }
            else if (GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions
                && _hotspot.SpecialBuilding != null && _hotspot.SpecialBuilding.IsSecured)
            {
                _hotspot.SpecialBuilding.OnClick();
            }
        }

        public void ColliderMouseEnter()
        {
            Highlight(true);
        }

        public void ColliderMouseExit()
        {
            Highlight(false);
        }

        // characters dropped on the building are dropped on its sector
        public bool ColliderMouseUp(ClickType clickType)
        {
            // Without a hotspot the drop is refused with false.
            return _hotspot != null && _hotspot.LinkedSector.ColliderMouseUp(clickType);
        }

        public void ColliderMouseHover()
        {
        }
    }
}
