// Stand-in for NGUI's UITweener, written for this project: nothing is animated here, so playing a tween only enables it.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public void ResetToBeginning()
    {
    }

    public void PlayForward()
    {
        enabled = true;
    }
}
