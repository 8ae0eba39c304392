// Stand-in for NGUI's UICamera and UITooltip (the project's copy, with tooltip types), written for this project: the runner's pointer is the hovered object.
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

internal static class NGUIStandIn
{
#pragma warning disable CA2255
    [ModuleInitializer]
#pragma warning restore CA2255
    internal static void Register()
    {
        StandInPlayer.FrameStarted += UICamera.ProcessPointer;
        StandInPlayer.TextSources.Add(UILabel.ScreenTexts);
    }
}

public class UICamera : MonoBehaviour
{
    private static GameObject _lastHovered;
    private static GameObject _pressed;

    public static GameObject hoveredObject
    {
        get
        {
            // a disabled button turns its collider off: the pointer goes through it
            GameObject go = StandInPlayer.PointedObject;
            return go != null && go.activeInHierarchy && !go.GetComponents<UIButton>().Any(b => !b.isEnabled) ? go : null;
        }
    }

    // Once a frame: OnHover when the pointer moves to another object, OnPress on the left button, OnClick when it is released over the pressed object.
    internal static void ProcessPointer()
    {
        GameObject hovered = hoveredObject;
        if (hovered != _lastHovered)
        {
            if (_lastHovered != null)
            {
                _lastHovered.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
            }
            _lastHovered = hovered;
            if (hovered != null)
            {
                hovered.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
            }
        }
        // Only the left button is handled here. NGUI's UICamera also sends OnPress and OnClick for
        // the right and middle buttons.
        if (Input.GetMouseButtonDown(0) && hovered != null)
        {
            _pressed = hovered;
            hovered.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        }
        if (Input.GetMouseButtonUp(0) && _pressed != null)
        {
            GameObject pressed = _pressed;
            _pressed = null;
            pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (pressed == hovered)
            {
                pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

public class UITooltip : MonoBehaviour
{
    public enum TooltipType
    {
        Type2,
    }

    private static string _text;
    private static GameObject _owner;

    // The tooltip stays up while the pointer stays on the object it was shown for.
    public static string text
    {
        get { return _owner != null && _owner == UICamera.hoveredObject ? _text : null; }
    }

    public static void Show(string tooltipText)
    {
        _text = tooltipText;
        _owner = UICamera.hoveredObject;
    }

    // The type picks the tooltip's look only.
    public static void Show(string tooltipText, TooltipType tooltipType)
    {
        Show(tooltipText);
    }
}
