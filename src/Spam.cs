/*
 * Cat item named by the CatItemSpam text key, with its image loaded from Resources on each access.
 */
using UnityEngine;
using IxveVel.Public;

public class Spam : BaseCatItem
{
	public Spam()
	{
	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemSpam"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/Spam"); }
	}
}
