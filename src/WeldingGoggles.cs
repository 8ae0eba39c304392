/*
 * Defines a craftable item for one character slot that pairs Mechanics with a modifier of 16. It
 * costs 55 scraps, needs 120 progression points and its blueprint comes from map level 6. The
 * description is automatic.
 */
using IxveVel.Public;
using UnityEngine;

public class WeldingGoggles : BaseItem
{
	public WeldingGoggles() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("ItemWeldingGoggles");
		}
	}


	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/WeldingGoggles");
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
			return Stat.Mechanics;
		}
	}


	public override int PrimaryStatModifier
	{
		get
		{
			// This is twice ToolKit's 8 Mechanics bonus, for 55 scraps against 25.
			return 16;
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
			return 120;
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
