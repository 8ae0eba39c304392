/*
 * Defines a breach enemy whose fixed strengths are both 0. Its real combat points come from
 * CalculateAndStoreCombatPoints, which looks up the current map level and how many times the
 * breach has triggered, then scales the result on Hard. It advances toward the frontlines within 4
 * sectors and cannot be integrated in the map.
 */
using System;
using UnityEngine;
using IxveVel.Public;

public class SuperBreachMonster : BaseMonster
{
	public SuperBreachMonster() : base()
	{
	}


	public override UntranslatedText DisplayName
	{
		get
		{
			return Text.Get("MonsterNameSuperBreach");
		}
	}


	/// <summary>
	/// Because both strengths are 0, StaticCombatSkill returns 0 for this monster on either
	/// difficulty.
	/// </summary>
	public override int NormalDifficultyStrength
	{
		get
		{
			return 0;
		}
	}


	public override int HardDifficultyStrength
	{
		get
		{
			return 0;
		}
	}


	/// <summary>
	/// The value is only computed and returned; no field is written here. A timesTriggered of 0 or
	/// below falls into each table's default case, which gives that table's highest value.
	/// </summary>
	public int CalculateAndStoreCombatPoints(int timesTriggered)
	{
		int combatPoints = -1;

		switch ( GameState.Instance.CurrentMapLevel )
		{
			case MapLevels.Level00_Tutorial:
			case MapLevels.Level01:
			{
				combatPoints = 5;
				break;
			}
			case MapLevels.Level02:
			{
				// All three cases give 10, so the trigger count has no effect on level 2.
				switch ( timesTriggered )
				{
					case 1: case 2:
						combatPoints = 10;
						break;
					case 3: case 4:
						combatPoints = 10;
						break;
					default:
						combatPoints = 10;
						break;
				}
				break;
			}
			case MapLevels.Level03:
			{
				combatPoints = 10;
				break;
			}
			case MapLevels.Level04:
			{
				// The value rises by 5 for every two triggers: triggers 1–2 give 20, triggers 3–4
				// give 25, and triggers 7 and up give 35.
				switch ( timesTriggered )
				{
					case 1: case 2:
					combatPoints = 20;
					break;
					case 3: case 4:
					combatPoints = 25;
					break;
					case 5: case 6:
					combatPoints = 30;
					break;
					default:
					combatPoints = 35;
					break;
				}
				break;
			}
			case MapLevels.Level05:
			{
				// The value goes from 30 at triggers 1–2 up by 5 per pair to 55 at triggers 11–12;
				// trigger 13 and up gives 60.
				switch ( timesTriggered )
				{
					case 1: case 2:
					combatPoints = 30;
					break;
					case 3: case 4:
					combatPoints = 35;
					break;
					case 5: case 6:
					combatPoints = 40;
					break;
					case 7: case 8:
					combatPoints = 45;
					break;
					case 9: case 10:
					combatPoints = 50;
					break;
					case 11: case 12:
					combatPoints = 55;
					break;
					default:
					combatPoints = 60;
					break;
				}
				break;
			}
			case MapLevels.Level06:
			{
				combatPoints = 30;
				break;
			}
			case MapLevels.Level07:
			{
				// The value rises by 10 per trigger, from 40 at trigger 1 to 150 at trigger 12;
				// any other count gives 160.
				switch ( timesTriggered )
				{
					case 1:
						combatPoints = 40;
						break;
					case 2:
						combatPoints = 50;
						break;
					case 3:
						combatPoints = 60;
						break;
					case 4:
						combatPoints = 70;
						break;
					case 5:
						combatPoints = 80;
						break;
					case 6:
						combatPoints = 90;
						break;
					case 7:
						combatPoints = 100;
						break;
					case 8:
						combatPoints = 110;
						break;
					case 9:
						combatPoints = 120;
						break;
					case 10:
						combatPoints = 130;
						break;
					case 11:
						combatPoints = 140;
						break;
					case 12:
						combatPoints = 150;
						break;
					default:
						combatPoints = 160;
						break;
				}
				break;
			}

			// Any level not listed throws, with the level in the message.
			default:
				throw new Exception( string.Format( "Unhandled level: {0}", GameState.Instance.CurrentMapLevel ) );
		}

		// On Hard the value is multiplied by 1.2 and floored: 25 becomes 30, and 45 becomes 54.
		if ( GameState.Instance.DifficultyLevel == DifficultyLevels.Hard )
			combatPoints = Mathf.FloorToInt( combatPoints * 1.2f );

		return combatPoints;
	}


	public override string NormalImagePath
	{
		get
		{
			return "Enemies/SurpriseAttack";
		}
	}


	public override IMonsterLogic Clone()
	{
		return new SuperBreachMonster();
	}


	public override int AutoMoveTowardFrontlinesIfLessThanXSectorsAway
	{
		get
		{
			return 4;
		}
	}


	public override bool CanBeIntegratedInMap
	{
		get
		{
			return false;
		}
	}
}
