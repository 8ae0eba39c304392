/*
 * Times a using-block: the constructor formats a scope name and starts a Stopwatch, and Dispose
 * stops it and passes the elapsed ticks to OnExitedScope. The base class logs each duration at
 * once. StaticProfileTimer instead adds the pass count and ticks per scope name to a shared static
 * dictionary, which GetStatsAndReset reports and then clears.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace IxveVel.Public {
	public class ProfileTimer : IDisposable {
		public ProfileTimer( string scopeName, params object[] args ) {
			_scopeName = string.Format( scopeName, args );
			_watch = new Stopwatch();
			_watch.Start();
		}
		
    #region IDisposable implementation
    public void Dispose ()
    {
      _watch.Stop();
			OnExitedScope(_watch.Elapsed.Ticks);
    }
    #endregion
		
		protected virtual void OnExitedScope(long elapsedTicks) {
			// Elapsed.Ticks are TimeSpan ticks of 100 ns, so 25000 ticks print as 2.50ms.
			Debug.Log( string.Format("TIMER: '{0}' took {1:0.00}ms", _scopeName, new TimeSpan(elapsedTicks).TotalMilliseconds) );
		}
		
		protected string _scopeName;
		private Stopwatch _watch;
	}
	
	public class StaticProfileTimer : ProfileTimer {
		public StaticProfileTimer(string scopeName) : base( scopeName ) {
		}
		
		private struct ProfileInfo {
			public int NumberOfPasses;
			public long TotalTicks;
		}
		
		/// <summary>
		/// Being static, this merges the totals from every instance that has the same formatted
		/// scope name.
		/// </summary>
		private static Dictionary<string, ProfileInfo> _profileInfos = new Dictionary<string, ProfileInfo>();
		
		protected override void OnExitedScope(long elapsedTicks) {
			if ( !_profileInfos.ContainsKey( _scopeName ) )
				_profileInfos.Add( _scopeName, new ProfileInfo() );

			// ProfileInfo is a struct, so the changed copy must be written back, or the new counts
			// are lost.
			ProfileInfo info = _profileInfos[_scopeName];
			info.NumberOfPasses++;
			info.TotalTicks += elapsedTicks;
			_profileInfos[_scopeName] = info;
		}
		
		/// <summary>
		/// Gets all the profiling stats and resets itself afterwards.
		/// </summary>
		/// <returns>
		/// The stats and reset.
		/// </returns>
		/// <param name='deltaTimeMs'>
		/// Delta time in milliseconds.
		/// </param>
		public static IEnumerable<string> GetStatsAndReset(float deltaTimeMs, float minPercent) {
			foreach ( string scopeName in _profileInfos.Keys ) {
				ProfileInfo info = _profileInfos[scopeName];
				long avgTicks = info.TotalTicks / info.NumberOfPasses;
				double avgMs = new TimeSpan( avgTicks ).TotalMilliseconds;
				double totalMs = new TimeSpan( info.TotalTicks ).TotalMilliseconds;
				// Share of the frame: a total of 4ms over a 16ms delta gives 25%, and the scope is
				// reported only if that share is above minPercent.
				double percent = totalMs / deltaTimeMs * 100.0;
				if ( percent > minPercent )
					yield return string.Format("PERF_WARNING '{0}' total:{2:0.00}ms ({4:0.00}% of {5:0.00}ms) avg:{1:0.00}ms calls:{3}", scopeName, avgMs, totalMs, info.NumberOfPasses, percent, deltaTimeMs);
			}
			// The method is an iterator, so this clear runs only after the caller has enumerated
			// the whole sequence.
			_profileInfos.Clear();
		}
	}
}
