using IxveVel.InternalGameCode;
using UnityEngine;

public class ShieldCollider : MonoBehaviour {
    SectorInternal hotspot;
    
    void OnHover(bool isOver) {
        if (hotspot == null) {
            hotspot = transform.GetComponentInParent<LifeShieldScript>().attachedSector;
        }

        hotspot.IsHighlighted = isOver;
        if (isOver) {
            HandleMouseAction();
        }
    }

    private void HandleMouseAction() {
        if (GameManager.Instance.PeopleMoving.Count > 0 && GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions) {
            GameManager.Instance.MovePeople(hotspot.MainHotspot);
        }
    }
}
