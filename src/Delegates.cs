/// <summary>
/// These are room callbacks: a bool filter that decides which hotspots may be picked, and a void
/// action run on each room visited.
/// </summary>
public delegate bool ValidRoomSelectionDelegate(IHotspotState room);

public delegate void VisitRoomAction(IHotspotState room);
