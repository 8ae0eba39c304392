/*
 * Returns a new one-item list of music resource paths on each call.
 */
using System.Collections.Generic;

namespace IxveVel.Public.DataModel
{
	public static class MusicConfig
	{
		public static List<string> GetMusicAudioClips()
		{
			return new List<string> { "Audio/Music/PixiesWaltz" };
		}
	}
}
