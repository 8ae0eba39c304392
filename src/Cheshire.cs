/*
 * Cat item named by the CatItemCheshire text key, with its image loaded from Resources on each
 * access.
 */
using UnityEngine;
using IxveVel.Public;

public class Cheshire : BaseCatItem
{
	public Cheshire()
	{
	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemCheshire"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/Cheshire"); }
	}
}
