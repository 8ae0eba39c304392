/*
 * Defines a craftable item for one character slot that pairs Mechanics with a modifier of 8. It
 * costs 25 scraps, needs 60 progression points and its blueprint comes from map level 4. The
 * description is automatic.
 */
using IxveVel.Public;
using UnityEngine;

public class ToolKit : BaseItem
{
	public ToolKit() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("ItemToolKit");
		}
	}


	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/ToolKit");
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
			// This is the smaller of the two Mechanics bonuses here; WeldingGoggles gives 16.
			return 8;
		}
	}


	public override int CostInScraps
	{
		get
		{
			return 25;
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
			return MapLevels.Level04;
		}
	}


	public override int CraftingProgressionPoints
	{
		get
		{
			return 60;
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
