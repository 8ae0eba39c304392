/*
 * Restarts every UITweener on a GameObject and its children from the beginning and plays each
 * forward again.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode.Utils
{
    public static class AnimUtils
    {
        public static void ResetTweeners(GameObject go)
        {
            foreach (var tweener in go.GetComponentsInChildren<UITweener>())
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
    }
}
