/*
 * Cat item named by the CatItemCthulhu text key, with its image loaded from Resources on each
 * access.
 */
using UnityEngine;
using IxveVel.Public;

public class Cthulhu : BaseCatItem
{
	public Cthulhu()
	{
	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemCthulhu"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/Cthulhu"); }
	}
}
