/*
 * A bundle of three integer resources plus a list of loot item type names. Bags combine with + and
 * -, each of which returns a new bag built from a copy of the left operand, so neither operand
 * changes. Loot names are stored as full type names and turned back into item logic objects by the
 * serializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using IxveVel.InternalGameCode.Serialization;
using Serializer = IxveVel.InternalGameCode.Serialization.Serializer;
using UnityEngine;

namespace IxveVel.Public {
	[System.Serializable]
	public class ResourcesBag {
		[DefaultValue( 0 )]
		public int Food;
		
		[DefaultValue( 0 )]
		public int Scraps;
		
		[DefaultValue( 0 )]
		public int Leadership;
		
		/// <summary>
		/// Holds Type.FullName strings. AddLootItem allows duplicates, but + never adds a name that
		/// is already present.
		/// </summary>
		public List<string> LootItems = new List<string>();
		
		public ResourcesBag() {
		}

		/// <summary>
		/// The loot list is copied into a new List, so later edits to it leave the source bag's
		/// list unchanged.
		/// </summary>
		public ResourcesBag( ResourcesBag bagToCopy ) {
			Food = bagToCopy.Food;
			Scraps = bagToCopy.Scraps;
			Leadership = bagToCopy.Leadership;
			LootItems = new List<string>( bagToCopy.LootItems );
		}
		
		/// <summary>
		/// Skips names already in the list, so [A] plus [A,B] gives [A,B].
		/// </summary>
		private static void AddUniqueToList( List<string> list, List<string> listToAdd ) {
			foreach ( string o in listToAdd )
				if ( !list.Contains( o ) )
					list.Add( o );
		}
		
		/// <summary>
		/// Removes every occurrence of each name, so [A,A,B] minus [A] leaves [B].
		/// </summary>
		private static void RemoveFromList( List<string> list, List<string> listToRemove ) {
			foreach ( string o in listToRemove ) {
				while ( list.Contains( o ) ) // remove all duplicate elements
					list.Remove( o );
			}
		}
		
		public void AddLootItem( Type lootItem ) {
			LootItems.Add( lootItem.FullName );
		}
		
		public List<IItemLogic> GenerateLootItems() {
			return new List<IItemLogic>( Serializer.DeserializeStatelessObjectList<IItemLogic>( LootItems.ToArray() ) );
		}
		
		public static ResourcesBag Empty {
			get {
				return new ResourcesBag();
			}
		}
		
		public int GetResource( ResourceType type ) {
			switch ( type ) {
			case ResourceType.Food:
				return Food;
			case ResourceType.Scraps:
				return Scraps;
			case ResourceType.Leadership:
				return Leadership;
			default:
				// Only the three listed resource types are handled. Any other value throws.
				throw new Exception(string.Format("Requesting invalid resource type: {0}", type));
			}
		}
		
		public bool IsEmpty {
			get {
				return Food == 0 && Scraps == 0 && Leadership == 0 && LootItems.Count == 0;
			}
		}
		
		public static IEnumerable<ResourceType> GetResourceTypes() {
			yield return ResourceType.Food;
			yield return ResourceType.Scraps;
			yield return ResourceType.Leadership;
		}
		
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			
			if ( Food != 0 )
				sb.AppendFormat( "F={0}", Food );
			if ( Scraps != 0 ) {
				if ( sb.Length > 0 ) sb.Append( ", " );
				sb.AppendFormat( "Sc={0}", Scraps );
			}
			if ( Leadership != 0 ) {
				if ( sb.Length > 0 ) sb.Append( ", " );
				sb.AppendFormat( "Ld={0}", Leadership );
			}
			if ( LootItems.Count > 0 ) {
				if ( sb.Length > 0 ) sb.Append( ", " );
				sb.AppendFormat( "ItemsCount={0}", LootItems.Count );
			}
			// The prefix and suffix wrap the body. Food 3 with two items gives "[ResourcesBag:F=3,
			// ItemsCount=2]", and an empty bag gives "[ResourcesBag:]".
			sb.Append( "]" );
			sb.Insert( 0, "[ResourcesBag:" );
			
			return sb.ToString();
		}
		
		public static ResourcesBag operator + (ResourcesBag r1, ResourcesBag r2) {
			ResourcesBag res = new ResourcesBag( r1 );
			
			res.Food += r2.Food;
			res.Scraps += r2.Scraps;
			res.Leadership += r2.Leadership;
			AddUniqueToList( res.LootItems, r2.LootItems );
			
			return res;
		}
	
		public static ResourcesBag operator - (ResourcesBag r1, ResourcesBag r2) {
			ResourcesBag res = new ResourcesBag( r1 );
			
			// Amounts are not clamped, so 2 food minus 5 food gives -3.
			res.Food -= r2.Food;
			res.Scraps -= r2.Scraps;
			res.Leadership -= r2.Leadership;
			RemoveFromList( res.LootItems, r2.LootItems );
			
			return res;
		}
	}
}
