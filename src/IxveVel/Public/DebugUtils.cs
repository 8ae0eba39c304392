/*
 * Thin wrappers over Unity's Debug logging that format a composite format string with
 * string.Format before output. GameplayInfo writes only when the GeneralConfig flag is on. Assert
 * throws on a false condition, while AssertWarning only logs a warning and lets the caller go on.
 */
using System;
using UnityEngine;

namespace IxveVel.Public {
	public static class DebugUtils {
		public static void GameplayInfo( string line, params object[] args ) {
			if ( GeneralConfig.DisplayGameplayDebugInfoInConsole )
				Debug.Log( string.Format( line, args ) );
		}
		
		public static void Assert( bool condition, string message, params object[] args ) {
			if ( condition )
				return;
			
			// A failed assertion stops the caller with a plain Exception, and the message is
			// formatted only on this failure path.
			throw new Exception( "ASSERT: " + string.Format( message, args ) );
		}
		
		public static void AssertWarning( bool condition, string message, params object[] args ) {
			if ( condition )
				return;
			
			Debug.LogWarning( "ASSERT (warning): " + string.Format( message, args ) );
		}
		
		public static void LogInfo( string message, params object[] args ) {
			Debug.Log( string.Format( message, args ) );
		}
		
		public static void LogWarning( string message, params object[] args ) {
			Debug.LogWarning( string.Format( message, args ) );
		}
		
		public static void LogError( string message, params object[] args ) {
			Debug.LogError( string.Format( message, args ) );
		}
		
		/// <summary>
		/// Passing obj as the log context lets the Unity console highlight that object when the
		/// error entry is selected.
		/// </summary>
		public static void LogErrorObject( string message, UnityEngine.Object obj, params object[] args ) {
			Debug.LogError( string.Format( message, args ), obj );
		}
	}
}
