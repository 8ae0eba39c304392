// Stand-in for NGUI's UIFollowTarget, written for this project: it keeps the world object that the UI element follows.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
}
