/*
 * Defines a craftable weapon for one character slot that pairs Combat with a modifier of 5, the
 * lowest Combat bonus among the weapons here. It costs 15 scraps, needs 40 progression points and
 * its blueprint comes from map level 2.
 */
using IxveVel.Public;
using UnityEngine;

public class Rapier : BaseItem
{
	public Rapier() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("ItemRapier");
		}
	}


	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/Rapier");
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
			return 5;
		}
	}


	public override int CostInScraps
	{
		get
		{
			return 15;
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
			// Level 2 is the earliest blueprint level among these items, shared with Spyglass,
			// Syringe, PaddedArmor and MolotovCocktail.
			return MapLevels.Level02;
		}
	}


	public override int CraftingProgressionPoints
	{
		get
		{
			return 40;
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
