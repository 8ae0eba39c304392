/*
 * Cat item named by the CatItemGlobalThermoNuclearWar text key, with its image loaded from
 * Resources on each access.
 */
using UnityEngine;
using IxveVel.Public;

public class GlobalThermoNuclearWar : BaseCatItem
{
	public GlobalThermoNuclearWar()
	{
	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemGlobalThermoNuclearWar"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/GlobalThermoNuclearWar"); }
	}
}
