/*
 * Serializable player settings with defaults: three volumes, window size, a full-screen flag and
 * an unlock flag.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
class PlayerConfigs {
	public float musicVolume = 0.5f;
	public float soundVolume = 0.5f;
	public float masterVolume = 0.5f;
	public int screenWidth = 1080;
	public int screenHeight = 600;
	public bool IsFullScreen = false;
	public bool IsKickstarterQuestUnlocked = false;
	
	public PlayerConfigs() {
	}
}
