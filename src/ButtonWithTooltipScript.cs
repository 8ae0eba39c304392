/*
 * A base component that only holds a tooltip string for the buttons derived from it.
 */
using UnityEngine;

public class ButtonWithTooltipScript : MonoBehaviour
{
    public string TooltipText;
}
