/*
 * On start, puts this object's particles on the SpecialEffect sorting layer at order 2.
 */
using UnityEngine;

public class ParticuleSortingLayer : MonoBehaviour
{
	void Start()
	{
		particleSystem.renderer.sortingLayerName = "SpecialEffect";
		particleSystem.renderer.sortingOrder = 2;
	}
}
