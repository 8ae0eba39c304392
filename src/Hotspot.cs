using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 108,114

public class Hotspot : MonoBehaviour
{
	public GameObject LinkedObject;
	public HotspotState InitialState;
	public bool StartingHotspot;
	public List<string> TriggerNames;
	public List<string> SpawnerNames;
	public string SpecialBuildingType;

	/// <summary>
	/// StartingHotspot and SpecialBuildingType are not copied and keep this hotspot's own values.
	/// </summary>
	public void SetupValuesForSecondaryHotspots( Hotspot hotspot )
	{
		//copies the properties the of main hotspot into this one and initializes new objects for the name lists
		LinkedObject = hotspot.LinkedObject;
		InitialState = hotspot.InitialState;
		TriggerNames = new List<string>();
		SpawnerNames = new List<string>();
	}

}
