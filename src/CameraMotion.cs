/*
 * Declares an empty Unity component that adds no fields, state or behavior.
 */
using UnityEngine;
#pragma warning disable 108,114

public class CameraMotion : MonoBehaviour {
}
