/*
 * Defines a battle consumable with one use that cannot be equipped and changes no stat. Using it
 * deals a fixed amount of HP damage to the ongoing battle.
 */
using IxveVel.Public;
using UnityEngine;

public class MolotovCocktail : BaseItem
{
	/// <summary>
	/// Both the description text and Use read this value, so the number shown to the player always
	/// matches the damage dealt.
	/// </summary>
	private const int AmountOfDamage = 9;

	public MolotovCocktail() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("ItemMolotovCocktail");
		}
	}


	public override Texture2D ItemImage
	{
		get
		{
			return Resources.Load<Texture2D>("Items/CocktailMolotov");
		}
	}


	public override ItemType ItemType
	{
		get
		{
			return ItemType.BattleConsumable;
		}
	}


	public override EquipSlot EquipSlot
	{
		get
		{
			return EquipSlot.CantEquip;
		}
	}


	public override Stat PrimaryStatModified
	{
		get
		{
			return Stat.None;
		}
	}


	public override int PrimaryStatModifier
	{
		get
		{
			return 0;
		}
	}


	public override int CostInScraps
	{
		get
		{
			return 10;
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


	public override int NumberOfUses
	{
		get
		{
			return 1;
		}
	}


	public override UntranslatedText ItemDescription
	{
		get
		{
			// The damage value is passed as the format argument of the localized description.
			return Text.Get("BombDescription", AmountOfDamage);
		}
	}


	/// <summary>
	/// Applies a flat 9 damage through DamageHP; no character stat changes the amount.
	/// </summary>
	public override void Use(IOngoingBattleState battle)
	{
		battle.DamageHP(AmountOfDamage);
	}
}
