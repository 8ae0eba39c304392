/*
 * Cat item named by the CatItemBiggestBall text key; each get of ItemImage calls Resources.Load.
 */
using UnityEngine;
using IxveVel.Public;

public class BiggestBall : BaseCatItem
{
	public BiggestBall()
	{

	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemBiggestBall"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/BiggestBall"); }
	}
}
