/*
 * On start, moves this object's particle system renderer onto the named sorting layer.
 */
using UnityEngine;

public class SetSortingLayerToForeground : MonoBehaviour {
	public string SortingLayerName = "Foreground";

	// Use this for initialization
	void Start () {
		// Objects without a particle system are left unchanged.
		if (particleSystem != null)
		{
			particleSystem.renderer.sortingLayerName = SortingLayerName;
		}
	}
}
