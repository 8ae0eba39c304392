/*
 * Defines a craftable two-handed weapon for one character slot that pairs Combat with a modifier
 * of 14. Its blueprint comes from map level 6. The description is automatic.
 */
using IxveVel.Public;
using UnityEngine;

public class Zweihander : BaseItem
{
	public Zweihander() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("ItemZweihander");
		}
	}


	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/Zweihander");
		}
	}


	public override ItemType ItemType
	{
		get
		{
			return ItemType.EquipCharacter;
		}
	}


	public override EquipSlot EquipSlot
	{
		get
		{
			return EquipSlot.CharacterOneSlot;
		}
	}


	public override Stat PrimaryStatModified
	{
		get
		{
			return Stat.Combat;
		}
	}


	public override int PrimaryStatModifier
	{
		get
		{
			return 14;
		}
	}


	public override int CostInScraps
	{
		get
		{
			return 55;
		}
	}


	public override bool CanBeCrafted
	{
		get
		{
			return true;
		}
	}


	public override MapLevels MapLevelWhereBlueprintIsFound
	{
		get
		{
			return MapLevels.Level06;
		}
	}


	public override int CraftingProgressionPoints
	{
		get
		{
			// At 140, this is twice Shotgun's 70 progression points for the same Combat bonus,
			// though it costs fewer scraps (55 against 70).
			return 140;
		}
	}


	public override bool AutoDescription
	{
		get
		{
			return true;
		}
	}
}
