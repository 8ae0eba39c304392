/*
 * Holds a camera zoom request: the rooms to frame, a pan-only flag and a position offset. The
 * constructors start the room list empty, with one room, or with a sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZoomInfo
{
    public bool OnlyPanCamera = false;
    public List<IHotspotState> RoomsToZoom = new List<IHotspotState>();
    public Vector2 PositionOffsetPercent = Vector2.zero;

    public ZoomInfo()
    {
    }

    public ZoomInfo(IHotspotState roomToZoom)
    {
        RoomsToZoom.Add(roomToZoom);
    }

    public ZoomInfo(IEnumerable<IHotspotState> roomsToZoom)
    {
        RoomsToZoom.AddRange(roomsToZoom);
    }
}
