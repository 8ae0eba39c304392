/*
 * Sums the four player stats across characters and defines two stat holders: a serializable float
 * store and an integer view over it. CharacterRoundedIntStats keeps no numbers of its own. Its
 * getters floor the wrapped floats, and its setters write whole values back. GetCombinedStats adds
 * through that view, so the running totals stay whole numbers.
 */
using System;
using System.Collections.Generic;
using IxveVel.InternalGameCode;
using UnityEngine;

namespace IxveVel.Public {
	public static class StatUtils {
		/// <summary>
		/// Enumerates all the normal statistics the player can have
		/// </summary>
		public static IEnumerable<Stat> GetAvailableStats() {
			yield return Stat.Leadership;
			yield return Stat.Combat;
			yield return Stat.Mechanics;
			yield return Stat.Medicine;
		}

		/// <summary>
		/// Each += reads the result's floored value, adds the character's stat and stores the
		/// integer sum back as a float.
		/// </summary>
		public static CharacterRoundedIntStats GetCombinedStats( IEnumerable<ICharacterState> characters ) {
			CharacterRoundedIntStats result = new CharacterRoundedIntStats();
			foreach ( ICharacterState characterState in characters ) {
				result.Leadership += characterState.Stats.Leadership;
				result.Combat += characterState.Stats.Combat;
				result.Mechanics += characterState.Stats.Mechanics;
				result.Medicine += characterState.Stats.Medicine;
			}
			return result;
		}

		public static int GetCombinedHP(this IEnumerable<ICharacterState> characters) {
			int result = 0;
			foreach (ICharacterState characterState in characters) {
				// Casts each character to CharacterStateInternal to read CurrentHP. Any other
				// implementation throws an InvalidCastException.
				result += ( (CharacterStateInternal)characterState ).CurrentHP;
			}
			return result;
		}

		public static int GetCombinedStat( Stat stat, IEnumerable<ICharacterState> characters ) {
			int result = 0;
			foreach ( ICharacterState characterState in characters ) {
				result += characterState.Stats.GetStat(stat);
			}
			return result;
		}

		public static int GetCombinedStat(Stat stat, IEnumerable<CharacterStateInternal> characters) {
			int result = 0;
			foreach (CharacterStateInternal characterState in characters) {
				result += characterState.Stats.GetStat(stat);
			}
			return result;
		}
	}

	/// <summary>
	/// These are the character's stats that are presented to the player. These
	/// will be a rounded int version of the character's stats.
	/// </summary>
	public class CharacterRoundedIntStats {
		public CharacterRoundedIntStats() {
			FloatStats = new CharacterRawFloatStats();
		}
		
		// Wraps the given floating point stats.
		public CharacterRoundedIntStats( CharacterRawFloatStats floatStats ) {
			// Keeps the same instance, so writes through this view change the caller's
			// CharacterRawFloatStats.
			FloatStats = floatStats;
		}

		public CharacterRawFloatStats FloatStats { get; private set; }
		

		public int Leadership {
			get {
				// FloorToInt rounds toward negative infinity, so 3.9 reads as 3 and -0.5 reads as
				// -1.
				return Mathf.FloorToInt( FloatStats.LeadershipFloat );
			}
			set {
				// Stores a whole number, which drops any fraction the float held before.
				FloatStats.LeadershipFloat = value;
			}
		}
		
		public int Combat {
			get {
				return Mathf.FloorToInt( FloatStats.CombatFloat );
			}
			set {
				FloatStats.CombatFloat = value;
			}
		}
		
		public int Mechanics {
			get {
				return Mathf.FloorToInt( FloatStats.MechanicsFloat );
			}
			set {
				FloatStats.MechanicsFloat = value;
			}
		}
		
		public int Medicine {
			get {
				return Mathf.FloorToInt( FloatStats.MedicineFloat );
			}
			set {
				FloatStats.MedicineFloat = value;
			}
		}
		
		public int GetStat( Stat type ) {
			switch ( type ) {
			case Stat.Leadership:
				return Leadership;
			case Stat.Combat:
				return Combat;
			case Stat.Mechanics:
				return Mechanics;
			case Stat.Medicine:
				return Medicine;
			default:
				// Any Stat outside the four handled values throws.
				throw new Exception(string.Format("Requesting Stat type: {0}", type));
			}
		}
	}

	/// <summary>
	/// This is the internal stat representation. They are floats which can be
	/// modified with a scaled amount.
	/// </summary>
	[System.Serializable]
	public class CharacterRawFloatStats {
		/// <summary>
		/// Serialized public fields that hold the exact values the integer view floors.
		/// </summary>
		public float LeadershipFloat;
		public float CombatFloat;
		public float MechanicsFloat;
		public float MedicineFloat;
		
		/// <summary>
		/// Each access returns a new instance with all four stats at 0.
		/// </summary>
		public static CharacterRawFloatStats StartingStatistics {
			get {
				return new CharacterRawFloatStats();
			}
		}

		public float GetStatFloat(Stat type) {
			switch ( type ) {
			case Stat.Leadership:
				return LeadershipFloat;
			case Stat.Combat:
				return CombatFloat;
			case Stat.Mechanics:
				return MechanicsFloat;
			case Stat.Medicine:
				return MedicineFloat;
			default:
				throw new Exception(string.Format("Requesting Stat type: {0}", type));
			}
		}

		public void SetStatFloat(Stat type, float newValue) {
			switch ( type ) {
			case Stat.Leadership:
				LeadershipFloat = newValue;
				break;
			case Stat.Combat:
				CombatFloat = newValue;
				break;
			case Stat.Mechanics:
				MechanicsFloat = newValue;
				break;
			case Stat.Medicine:
				MedicineFloat = newValue;
				break;
			default:
				throw new Exception(string.Format("Invalid Stat type: {0}", type));
			}
		}
	}
}
