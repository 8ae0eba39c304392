/*
 * Defines a craftable item worn in one character slot that pairs Medicine with a modifier of 11.
 * It costs 35 scraps, needs 80 progression points and its blueprint comes from map level 4. The
 * description is left to AutoDescription.
 */
using IxveVel.Public;
using UnityEngine;

public class MedicKit : BaseItem
{
	public MedicKit() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("ItemMedicKit");
		}
	}


	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/MedicKit");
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
			return Stat.Medicine;
		}
	}


	public override int PrimaryStatModifier
	{
		get
		{
			// This is the larger Medicine modifier of the two Medicine items here; Syringe gives
			// 5.
			return 11;
		}
	}


	public override int CostInScraps
	{
		get
		{
			return 35;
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
			return 80;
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
