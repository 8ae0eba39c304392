/*
 * Cat item named by the CatItemDudeRug text key, with its image loaded from Resources on each
 * access.
 */
using UnityEngine;
using IxveVel.Public;

public class DudeRug : BaseCatItem
{
	public DudeRug()
	{

	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemDudeRug"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/DudeRug"); }
	}
}
