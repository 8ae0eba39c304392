/*
 * Ties a camera zoom to a run of queued dialogs: the first dialog's screen zooms to the hotspot
 * when it starts, and the last one's screen unzooms when it ends.
 */
using UnityEngine;
using IxveVel.InternalGameCode;

namespace IxveVel.Public
{
    public class ZoomOnHotspotScope : QueuedDialogScope
    {
        private IHotspotState _hotspotToZoom;

        public ZoomOnHotspotScope(IHotspotState hotspot)
        {
            _hotspotToZoom = hotspot;
        }

        protected override void OnFirstDialogQueued(DialogScreen screen)
        {
            IHotspotState hotspot = _hotspotToZoom;
            screen.SpecialStartAction += () => GameManager.Instance.ZoomToRoom(hotspot);
        }

        protected override void OnLastDialogQueued(DialogScreen screen)
        {
            IHotspotState hotspot = _hotspotToZoom;
            // += adds to any existing actions, so a screen that is both first and last gets both
            // the zoom and the unzoom.
            screen.SpecialEndAction += () => GameManager.Instance.UnzoomRoom(hotspot);
        }

    }

    public class UnfogSectorAndZoomScope : ZoomOnHotspotScope
    {
        public UnfogSectorAndZoomScope(IHotspotState hotspot)
            : base(hotspot)
        {
            // Fog is removed at construction, before any dialog is queued or shown.
            hotspot.RemoveFogOfWar();
        }
    }
}
