using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour
{
	void Start()
	{
		particleSystem.renderer.sortingLayerName = "SpecialEffect";
		particleSystem.renderer.sortingOrder = 2;
	}
}
