/*
 * Finds a GameObject by name and returns the first MainSector hotspot among its children. A
 * missing object or hotspot logs an error and returns null.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

namespace IxveVel.Public {
	public static class HotspotFinder {
		public static IHotspotState Find( string name ) {
			GameObject sectorObject = GameObject.Find( name );
			if ( sectorObject != null )
				foreach ( HotspotInternal hc in sectorObject.GetComponentsInChildren<HotspotInternal>() )
					if ( hc.HotspotType == HotspotType.MainSector )
						return hc;
			
			DebugUtils.LogError( "Could not find MainSector hotspot for GameObject: {0}", name );
			return null;
		}
	}
}
