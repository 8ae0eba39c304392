/*
 * On hover it highlights the sector of the enclosing LifeShieldScript, fetched once and then
 * cached, and during the PlayerActions phase with people being moved it sends them to that
 * sector's main hotspot.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class ShieldCollider : MonoBehaviour {
    SectorInternal sector;
    
    void OnHover(bool isOver) {
        if (sector == null) {
            sector = transform.GetComponentInParent<LifeShieldScript>().attachedSector;
        }

        sector.IsHighlighted = isOver;
        if (isOver) {
            HandleMouseAction();
        }
    }

    private void HandleMouseAction() {
        if (GameManager.Instance.PeopleMoving.Count > 0 && GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions) {
            GameManager.Instance.MovePeople(sector.MainHotspot);
        }
    }
}
