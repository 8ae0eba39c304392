using System.Collections.Generic;
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using Object = UnityEngine.Object;

public class NotificationBubbleInfo
{
    public UntranslatedText Text;
    public object[] Arguments;
    /// <summary>
    /// This list is never null. Entries are not checked, so null hotspots are stored as given.
    /// </summary>
    public List<IHotspotState> GoToLocation = new List<IHotspotState>(1);

    public NotificationBubbleInfo(UntranslatedText text, params object[] args)
    {
        Text = text;
        // With no extra arguments, params passes an empty array rather than null.
        Arguments = args;
    }

    /// <summary>
    /// The action to be performed when the player taps the notification bubble.
    /// </summary>
    public void AddGoToLocation(IHotspotState goToLocation)
    {
        GoToLocation.Add(goToLocation);
    }

    /// <summary>
    /// The rooms to be considered "goToLocations".
    /// </summary>
    public void AddGoToLocations(IEnumerable<IHotspotState> goToLocations)
    {
        // List.AddRange throws on a null sequence.
        GoToLocation.AddRange(goToLocations);
    }
}
