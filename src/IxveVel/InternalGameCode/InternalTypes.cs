/*
 * Internal enums and callbacks for audio buses, mouse input and map hotspots.
 * IColliderMouseDownHit receives mouse events by ClickType, and ColliderMouseUp alone returns
 * bool. ISpecializedRoomActionsDialog splits a room dialog into extra header info, body and
 * buttons, with open and close hooks. VisitRoomActionInternal matches VisitRoomAction but takes
 * HotspotInternal instead of IHotspotState.
 */
namespace IxveVel.InternalGameCode
{
    public enum AudioBus
    {
        Music,
        General,
    }

    public enum ClickType
    {
        LeftClick,
        RightClick,
        MiddleClick,
    }

    public enum HotspotType
    {
        MainSector,
        SpecialBuilding,
    }

    public interface IColliderMouseDownHit
    {
        void ColliderMouseDown(ClickType clickType);
        void ColliderMouseClick(ClickType clickType);
        void ColliderMouseEnter();
        void ColliderMouseExit();
        bool ColliderMouseUp(ClickType clickType);
        void ColliderMouseHover();
    }

    public interface ISpecializedRoomActionsDialog
    {
        void DrawBody();
        void DrawButtons();
        void OnOpen();
        void OnClose();
        void ExtraHeaderInfo();
    }

    public enum MouseSelectionMode
    {
        Free,
        TargetPoint,
        TargetRoom,
    }

    public enum SectorResourceType
    {
        Leadership,
        Food,
        Scraps,
    }

    public delegate void VisitRoomActionInternal(HotspotInternal room);
}
