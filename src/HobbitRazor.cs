/*
 * Cat item named by the CatItemHobbitRazor text key; each get of ItemImage calls Resources.Load.
 */
using UnityEngine;
using IxveVel.Public;

public class HobbitRazor : BaseCatItem
{
	public HobbitRazor()
	{
	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemHobbitRazor"); }
	}

	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/CatItem/HobbitRazor");
		}
	}
}
