/*
 * Pairs an image path with a Unity Rect that places the icon in a toolbar.
 */
using UnityEngine;

public struct IconInformation
{
    public string ImagePath;
    public Rect PositionInToolbar;
}
