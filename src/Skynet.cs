/*
 * Cat item named by the CatItemSkynet text key, with its image loaded from Resources on each
 * access.
 */
using UnityEngine;
using IxveVel.Public;

public class Skynet : BaseCatItem
{
	public Skynet()
	{

	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemSkynet"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/Skynet"); }
	}
}
