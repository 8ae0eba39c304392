/*
 * Defines a craftable weapon for one character slot that pairs Combat with a modifier of 17, the
 * highest among these items. It costs 50 scraps and its blueprint comes from map level 7. The
 * description is automatic.
 */
using IxveVel.Public;
using UnityEngine;

public class Revolver : BaseItem
{
	public Revolver() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("ItemRevolver");
		}
	}


	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/Revolver");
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
			return 17;
		}
	}


	public override int CostInScraps
	{
		get
		{
			return 50;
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
			return MapLevels.Level07;
		}
	}


	public override int CraftingProgressionPoints
	{
		get
		{
			// At 300, this is the highest progression cost of any item here; the next highest is
			// Zweihander with 140.
			return 300;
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
