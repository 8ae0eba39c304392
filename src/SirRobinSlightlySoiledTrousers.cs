/*
 * Cat item named by the CatItemSirRobinSlightlySoiledTrousers text key; each get of ItemImage
 * calls Resources.Load for its image.
 */
using UnityEngine;
using IxveVel.Public;

public class SirRobinSlightlySoiledTrousers : BaseCatItem
{
	public SirRobinSlightlySoiledTrousers()
	{

	}
	
	public override UntranslatedText DisplayName
	{
		get { return Text.Get("CatItemSirRobinSlightlySoiledTrousers"); }
	}

	public override Texture2D ItemImage
	{
		get { return Resources.Load<Texture2D>("Items/CatItem/SirRobinSlightlySoiledTrousers"); }
	}
}
