/*
 * Cat item named by the CatItemToothpick text key; each get of ItemImage calls Resources.Load.
 */
using UnityEngine;
using IxveVel.Public;

public class Toothpick : BaseCatItem
{
	public Toothpick()
	{
	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemToothpick"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/Toothpick"); }
	}
}
