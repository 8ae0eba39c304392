/*
 * Formatting helpers: counting an enumerable, joining character names as "A, B and C", mapping a
 * stat to its translated short label and rendering a character's stats as Token:Amount pairs. The
 * stat order, and whether zero stats appear, come from GeneralConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace IxveVel.Public {
	public static class StringUtils {
		/// <summary>
		/// Counts the number of elements in an enumerable
		/// </summary>
		/// <param name="raiseErrorOnEmptyEnum">
		/// Raises an error if the enum is empty.
		/// </param>
		/// <returns>
		/// The number of elements in the enumerable
		/// </returns>
		public static int EnumerableCount<T>( IEnumerable<T> e, bool raiseErrorOnEmptyEnum ) {
			int i = 0;
			// Walks the whole sequence, so a lazy source runs once here just to be counted.
			foreach ( T o in e ) {
				++i;
			}
			if ( i == 0 && raiseErrorOnEmptyEnum )
				Debug.LogError( string.Format( "IEnumerable<T> where T={0} should not be empty!", typeof( T ).Name ) );
			return i;
		}
		
		/// <summary>
		/// Concatenates the characters names in the form A, B and C.
		/// </summary>
		/// <param name='characters'>
		/// A list of characters
		/// </param>
		public static string ConcatenateCharacterNames(IEnumerable<ICharacterState> characters) {
			// The sequence is walked twice, once to count and once to build the text, so it must
			// yield the same items both times.
			int charactersCount = EnumerableCount<ICharacterState>(characters, false);
			string allCharacters = String.Empty;
			int i = 0;
			foreach (ICharacterState characterState in characters)
			{
				// The separator is picked before each later name: ", " normally and " and " before
				// the last. Three names give "A, B and C", and one name gives just "A".
				if (allCharacters != String.Empty)
					allCharacters += i == charactersCount - 1 ? " and " : ", ";
				allCharacters += characterState.CharacterInfo.FullName.Translate();
				++i;
			}
			return allCharacters;
		}
		
		public static UntranslatedText GetStatDisplayToken( Stat stat ) {
			switch ( stat ) {
			case Stat.Leadership:
				return Text.Get( "LeadershipStatShort" );
			case Stat.Combat:
				return Text.Get( "CombatStatShort" );
			case Stat.Mechanics:
				return Text.Get( "MechanicsStatShort" );
			case Stat.Medicine:
				return Text.Get( "MedicineStatShort" );
			default:
				throw new Exception("Unknown stat type: " + stat);
			}
		}

		public static string FormatStatsList( ICharacterState character ) {
			List<StatDisplayInfo> list = new List<StatDisplayInfo>();
			foreach ( Stat stat in GeneralConfig.StatsDisplayOrder ) {
				StatDisplayInfo info = new StatDisplayInfo() {
					Token = GetStatDisplayToken( stat ).Translate(),
					Amount = character.Stats.GetStat( stat )
				};
				// A stat of 0 or less is dropped unless DisplayEmptyStats is set.
				if (info.Amount > 0 || GeneralConfig.DisplayEmptyStats)
					list.Add( info );
			}

            StringBuilder res = new StringBuilder();
			foreach ( StatDisplayInfo statInfo in list ) {
				if ( res.Length > 0 )
					res.Append(",");
				// Entries are joined with a bare comma and no space, unlike Join below.
				res.AppendFormat("{0}:{1}", statInfo.Token, statInfo.Amount);
			}

			return res.ToString();
		}

		public static string Join( IEnumerable list ) {
			StringBuilder sb = new StringBuilder();
			foreach ( object o in list ) {
				if ( sb.Length != 0 ) sb.Append( ", " );
				// Calls ToString on each item, so a null element throws a NullReferenceException.
				sb.Append( o.ToString() );
			}
			return sb.ToString();
		}

		private struct StatDisplayInfo {
			public string Token;
			public int Amount;
		}
	}
}
