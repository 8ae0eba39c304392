/*
 * Cat item named by the CatItemOptimusPrime text key, with its image loaded from Resources on each
 * access.
 */
using UnityEngine;
using IxveVel.Public;

public class OptimusPrime : BaseCatItem
{
	public OptimusPrime()
	{

	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemOptimusPrime"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/OptimusPrime"); }
	}
}
