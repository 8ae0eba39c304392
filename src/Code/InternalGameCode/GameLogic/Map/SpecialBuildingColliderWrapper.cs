using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    /// <summary>
    /// Mouse target of a special building (tavern, workshop...) on the map: highlights it, takes the characters dropped
    /// on it and hands a click to the building's logic.
    /// </summary>
    public class SpecialBuildingColliderWrapper : MonoBehaviour, IColliderMouseDownHit
    {
        private HotspotInternal _hotspot;
        private ChangeChildObjectsColorScope _highlightScope;

        public void Setup(HotspotInternal hotspot)
        {
            _hotspot = hotspot;
        }

        public HotspotInternal Hotspot
        {
            get { return _hotspot; }
        }

        /// <summary>Gives each special building of the sector (its hotspot's LinkedObject) its wrapper</summary>
        public static void SetupForSector(SectorInternal sector)
        {
            foreach (HotspotInternal hotspot in FindObjectsOfType<HotspotInternal>())
            {
                GameObject building = hotspot.HotspotComponent.LinkedObject;
                if (hotspot.LinkedSector == sector && hotspot.HotspotType == HotspotType.SpecialBuilding && building != null
                    && building.GetComponents<SpecialBuildingColliderWrapper>().Length == 0)
                {
                    building.AddComponent<SpecialBuildingColliderWrapper>().Setup(hotspot);
                }
            }
        }

        public void Highlight(bool highlighted)
        {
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

        public bool ColliderMouseUp(ClickType clickType)
        {
            if (clickType != ClickType.LeftClick || _hotspot == null || !CharacterTokenSelector.Instance.IsDraggingCharacters
                || GameManager.Instance.CurrentTurnPhase != TurnPhase.PlayerActions)
            {
                return false;
            }

            List<CharacterHostComponent> targets = GameManager.Instance.TargetHotspots;
            if (targets != null && targets.Contains(_hotspot))
            {
                GameManager.Instance.MovePeople(_hotspot);
                return true;
            }
            return _hotspot.LinkedSector.ColliderMouseUp(clickType);
        }

        public void ColliderMouseHover()
        {
        }
    }
}
