/*
 * Cat item named by the CatItemTamagotchi text key; each get of ItemImage calls Resources.Load.
 */
using UnityEngine;
using IxveVel.Public;

public class Tamagotchi : BaseCatItem
{
	public Tamagotchi()
	{

	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemTamagotchi"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/Tamagotchi"); }
	}
}
