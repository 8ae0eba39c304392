// Stand-in for NGUI's UITweener, written for this project: a tween moves its factor from 0 to 1 over its duration, then stops.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;

    public void ResetToBeginning()
    {
        tweenFactor = 0f;
    }

    public void PlayForward()
    {
        enabled = true;
    }

    private void Update()
    {
        tweenFactor = duration > 0f ? Mathf.Min(1f, tweenFactor + Time.deltaTime / duration) : 1f;
        if (tweenFactor >= 1f)
        {
            enabled = false;
        }
    }
}
