using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IxveVel.Public {
	/// <summary>
	/// All results come from Unity's shared Random state, so any other caller of UnityEngine.Random
	/// shifts these sequences.
	/// </summary>
	public class Rnd {
		/// <summary>
		/// Stat roll for the specified stats based on a single character
		/// </summary>
		/// <param name="stat">
		/// Which stat to roll for
		/// </param>
		/// <param name="modifier">
		/// Any flat — not percent — value to add to the stat
		/// </param>
		/// <param name="character">
		/// The character that will perform this stat roll
		/// </param>
		/// <returns>
		/// True if the roll was successful, false on failure
		/// </returns>
		public static bool StatRoll( Stat stat, int modifier, ICharacterState character ) {
			DebugUtils.GameplayInfo( "Stat roll requested for {0} ...", character.CharacterInfo.FullName );
			return StatRoll( character.Stats.GetStat(stat), modifier );
		}

		/// <summary>
		/// Stat roll for the specified stats based on a group of characters
		/// </summary>
		/// <param name="stat">
		/// Which stat to roll for
		/// </param>
		/// <param name="modifier">
		/// Any flat — not percent — value to add to the stat
		/// </param>
		/// <param name="characters">
		/// The characters that will perform this stat roll
		/// </param>
		/// <returns>
		/// True if the roll was successful, false on failure
		/// </returns>
		public static bool StatRoll( Stat stat, int modifier, IEnumerable<ICharacterState> characters ) {
			// The group's stats are summed. An empty sequence sums to 0, so only the modifier
			// counts. Example: stats 30 and 25 with modifier 5 succeed on a roll of 60 or less.
			int characterStat = 0;
			int nCharacters = 0;
			foreach ( ICharacterState character in characters ) {
				characterStat += character.Stats.GetStat( stat );
				++nCharacters;
			}
			DebugUtils.GameplayInfo( "Stat roll requested for {0} characters ...", nCharacters );
			return StatRoll( characterStat, modifier );
		}
		
		/// <summary>
		/// Stat roll for the specified stats based on a single character
		/// </summary>
		/// <param name="statAmount">
		/// A stat amount. Use ICharacterState.Stats.GetStat() to query this
		/// value
		/// </param>
		/// <param name="modifier">
		/// Any flat — not percent — value to add to the stat
		/// </param>
		/// <returns>
		/// True if the roll was successful, false on failure
		/// </returns>
		public static bool StatRoll( int statAmount, int modifier ) {
			int characterStat = statAmount + modifier;
			// The integer Range excludes its upper bound, so the roll is 1 to 100. A total of 100
			// or more always succeeds, and 0 or less always fails.
			int roll = UnityEngine.Random.Range( 1, 101 );
			bool isSuccess = roll <= characterStat;
			
			DebugUtils.GameplayInfo( "Rolled {0} against {1}+(mod:{2})={3}: {4}", roll, statAmount, modifier, characterStat, isSuccess ? "success!" : "failure" );
			
			return isSuccess;
		}
		
		public static bool CoinFlip {
			get {
				return UnityEngine.Random.value <= 0.5f;
			}
		}
		
		public static float RawPercentRoll() {
			float result = UnityEngine.Random.value;
			// Random.value can be exactly 0. Swapping in float.Epsilon keeps PercentRoll above 0
			// and keeps PercentRollToInt at 1 or more.
			if ( result == 0.0f )
				result = float.Epsilon;
			return result;
		}
		
		/// <summary>
		/// Roll result in (0.0, 100.0]
		/// </summary>
		/// <returns>
		/// A value above 0.0 and up to 100.0, inclusively.
		/// </returns>
		public static float PercentRoll() {
			return RawPercentRoll() * 100.0f;
		}
		
		/// <summary>
		/// Roll result in [1, 100], inclusive
		/// </summary>
		/// <returns>
		/// An integer value between 1 and 100, inclusively.
		/// </returns>
		public static int PercentRollToInt() {
			// Rounding up maps (0, 1] to 1 and (99, 100] to 100.
			return Mathf.CeilToInt( PercentRoll() );
		}

		public static T PickRandomElement<T>( IList<T> list ) {
			// Null weights select uniformly.
			return PickRandomElement<T>( list, null, 0 );
		}

		public static T PickRandomElement<T>( IList<T> list, IList<float> weights, float totalWeights ) {
			return PickRandomElement<T>( ( IList )list, weights, totalWeights );
		}
		
		public static T PickRandomElement<T>( T[] list, IList<float> weights, float totalWeights ) {
			return PickRandomElement<T>( ( IList )list, weights, totalWeights );
		}
		
		public static T PickRandomElement<T>( IList list, IList<float> weights, float totalWeights ) {
			// An empty list logs an error and yields default(T) rather than throwing.
			if ( list.Count == 0 ) {
				UnityEngine.Debug.LogError( "Empty List!" );
				return default( T );
			}
			
			// Weights pair with list items by index, and totalWeights is expected to be their sum.
			// Example: weights 1 and 3 with total 4 pick the first item when the scaled roll is 1
			// or less, about 25% of the time.
			if ( weights != null ) {
				if ( totalWeights == 0 ) throw new Exception("totalWeights should be more than 0!");
				if ( list.Count != weights.Count ) throw new Exception("list.Count and weights.Count should be the same!");
				
				float rnd = UnityEngine.Random.value * totalWeights;
				float accum = 0;
				
				for ( int i = 0; i < weights.Count; i++ ) {
					accum += weights[ i ];
					if ( rnd <= accum ) {
						DebugUtils.GameplayInfo( "Picked element with weight of {0} out of {1} ({2:0.00}%)", weights[i], totalWeights, weights[i] / totalWeights * 100.0f );
						return ( T )list[ i ];
					}
				}
				
				// Reached only when totalWeights exceeds the summed weights; the last item then
				// absorbs the surplus.
				UnityEngine.Debug.LogError( "Should have picked an element at this point" );
				return ( T )list[ list.Count - 1 ];
			}
			// The integer Range excludes Count, so the index stays in bounds.
			return ( T )list[ UnityEngine.Random.Range( 0, list.Count ) ];
		}
		
		/// <summary>
		/// Simulates a rolling die with the specified numbers
		/// </summary>
		/// <param name="numOfFaces">
		/// Number of faces of the die.
		/// </param>
		/// <returns>
		/// An integer in range of [1, numOfFaces], that is, the lower bound is always 1,
		/// while the upper bound is given via numOfFaces. Good for modelling of 2d6, for
		/// example.
		/// </returns>
		public static int Roll( int numOfFaces ) {
			// A non-positive face count returns 0, which lies outside the documented [1,
			// numOfFaces].
			if ( numOfFaces <= 0 )
				return 0;
			
			// Adding 1 makes numOfFaces reachable, because the integer Range excludes its maximum.
			return UnityEngine.Random.Range( 1, numOfFaces + 1 );
		}
		
		/// <summary>
		/// Simulates a rolling die with the specified numbers
		/// </summary>
		/// <param name="numOfFaces">
		/// Number of faces of the die.
		/// </param>
		/// <returns>
		/// An integer in range of [0, numOfFaces], that is, the lower bound is always 0,
		/// while the upper bound is given via numOfFaces.
		/// </returns>
		public static int RollWithZero( int numOfFaces ) {
			if ( numOfFaces <= 0 )
				return 0;
			
			return UnityEngine.Random.Range( 0, numOfFaces + 1 );
		}
		
		public static float RollWithZeroF( float v ) {
			if ( v <= 0.0f )
				return 0.0f;
			
			// The float Range includes both ends.
			return UnityEngine.Random.Range( 0.0f, v );
		}
		
		/// <summary>
		/// Both bounds are inclusive, and a reversed range returns rangeMin. Example: Between(3, 5)
		/// is 3 plus 0 to 2, so 3 to 5.
		/// </summary>
		public static int Between( int rangeMin, int rangeMax ) {
			if ( rangeMin > rangeMax )
				return rangeMin;
			
			return rangeMin + RollWithZero( rangeMax - rangeMin );
		}
		
		public static float BetweenF( float rangeMin, float rangeMax ) {
			if ( rangeMin > rangeMax )
				return rangeMin;
			
			return rangeMin + RollWithZeroF( rangeMax - rangeMin );
		}
	}
}
