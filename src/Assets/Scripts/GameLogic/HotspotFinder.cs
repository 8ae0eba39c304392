using IxveVel.InternalGameCode;
using UnityEngine;

namespace IxveVel.Public {
	public static class HotspotFinder {
		public static IHotspotState Find( string name ) {
			foreach ( HotspotInternal hc in GameObject.Find( name ).GetComponentsInChildren<HotspotInternal>() )
				if ( (int)hc.HotspotType == (int)HotspotType.MainSector )
					return hc;
			
			DebugUtils.LogError( "Could not find MainSector hotspot for GameObject: {0}", name );
			return null;
		}
	}
}
