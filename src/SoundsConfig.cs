/*
 * Static catalogue of sound effects. Each public accessor gives one resource path, or two or three
 * alternatives of which one is picked at random per call, together with a fixed volume. A clip is
 * loaded through Resources on the first request for its path and cached in _sounds. The volume
 * passed on that first load is stored per clip in _staticVolumes, and GetVolumeForAudioClip reads
 * it back. Because the cache is keyed by path, a later request for the same path with another
 * volume keeps the first volume.
 */
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

public static class SoundsConfig
{
	/// <summary>
	/// Maps paths to clips; a path that fails to load is cached as null, so the load and its error
	/// log happen once per path.
	/// </summary>
	private static Dictionary<string, AudioClip> _sounds = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Maps clips to volumes; only clips that loaded get an entry, since a Dictionary rejects a
	/// null key.
	/// </summary>
	private static Dictionary<AudioClip, float> _staticVolumes = new Dictionary<AudioClip, float>();

	/// <summary>
	/// Picks one of three paths at random, then goes through the single-path loader, so each
	/// variant is cached on its own.
	/// </summary>
	private static AudioClip GetAudioClip(string path1, string path2, string path3, float volume)
	{
		return GetAudioClip(Rnd.PickRandomElement(new[] { path1, path2, path3 }), volume);
	}

	/// <summary>
	/// Same as the three-path overload, but chooses between two paths.
	/// </summary>
	private static AudioClip GetAudioClip(string path1, string path2, float volume)
	{
		return GetAudioClip(Rnd.PickRandomElement(new[] { path1, path2 }), volume);
	}

	private static AudioClip GetAudioClip(string path, float volume)
	{
		// The load runs only on the first request for a path; later calls go straight to the
		// cached entry.
		if (!_sounds.ContainsKey(path))
		{
			AudioClip audioClip = Resources.Load<AudioClip>(path);
			if (audioClip == null)
			{
				DebugUtils.LogError("Could not find AudioClip: {0}", path);
			}
			// The entry is added even when the clip is null, which stops repeated failed loads and
			// logs; the caller then receives null.
			_sounds.Add(path, audioClip);
			// This check keeps a failed load from adding a null key to _staticVolumes.
			if (audioClip != null)
			{
				_staticVolumes.Add(audioClip, volume);
			}
		}
		return _sounds[path];
	}

	/// <summary>
	/// Returns the volume recorded when the clip was first loaded here; a clip loaded elsewhere
	/// gets 1 and a warning.
	/// </summary>
	public static float GetVolumeForAudioClip(AudioClip clip)
	{
		if (_staticVolumes.ContainsKey(clip))
		{
			return _staticVolumes[clip];
		}
		DebugUtils.LogWarning("No volume defined for audio clip!");
		return 1f;
	}

	/// <summary>
	/// Each accessor names a path and volume; the volume counts only if this is the first request
	/// for that path.
	/// </summary>
	public static AudioClip FortifyAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/StmCstl_Btn_Action_Fortify", 0.7f);
	}

	public static AudioClip StartNewGameAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/HL_Map_In_01_FM", 1f);
	}

	public static AudioClip GetBattleScreenAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/StmCstl_Btn_Drama", 0.7f);
	}

	public static AudioClip BakeryAmbianceAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/BuildingsAmbiance/BakeryAmbiance", 1f);
	}

	public static AudioClip BarracksAmbianceAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/BuildingsAmbiance/BarracksAmbiance", 0.9f);
	}

	public static AudioClip SteamBuildingAmbianceAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/BuildingsAmbiance/SteamBuildingAmbiance", 0.7f);
	}

	public static AudioClip WorkshopAmbianceAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/BuildingsAmbiance/WorkshopAmbiance", 1f);
	}

	public static AudioClip LootAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/GameActions/Loot", 1f);
	}

	public static AudioClip SuperBreachImpactAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/GameActions/SuperBreachImpact", 1f);
	}

	public static AudioClip SuperBreachSpawnAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/GameActions/SuperBreachSpawn", 1f);
	}

	public static AudioClip TerritoryGainAudioClip()
	{
		// Either variant may be chosen, and each is stored at 0.8 the first time it is picked.
		return GetAudioClip("Audio/SoundFX/GameActions/TerritoryGain", "Audio/SoundFX/GameActions/HL_TerritoryGain_FM", 0.8f);
	}

	public static AudioClip TerritoryLossAudioClip()
	{
		// Both variants are recorded with volume 0.
		return GetAudioClip("Audio/SoundFX/GameActions/TerritoryLoss", "Audio/SoundFX/GameActions/HL_TerritoryLoss_FM", 0f);
	}

	public static AudioClip PassTurnAudioClip()
	{
		// One of the two pass-turn variants is picked per call, both at full volume.
		return GetAudioClip("Audio/SoundFX/GameActions/HL_CA_PassTurn_01", "Audio/SoundFX/GameActions/HL_CA_PassTurn_02", 1f);
	}

	public static AudioClip Explosion1AudioClip()
	{
		return GetAudioClip("Audio/SoundFX/AmbianceFX/86032__sampleuser__explosion-4_2", 1f);
	}

	public static AudioClip AttackAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/Attack_v1m", 0.8f);
	}

	public static AudioClip BombardFuseAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/Bombard_1_v1m", 1f);
	}

	public static AudioClip BombardExplosionAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/Bombard_2_v1m", 1f);
	}

	public static AudioClip GarrisonAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/Garrison_v1m", 0.9f);
	}

	/// <summary>
	/// Picks one of the two medic variations per call.
	/// </summary>
	public static AudioClip MedicAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/HL_CA_Medic_Variation_01", "Audio/SoundFX/CharacterActions/HL_CA_Medic_Variation_02", 1f);
	}

	public static AudioClip MilitiaAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/Militia_2_v1m", 0.8f);
	}

	public static AudioClip OverseerAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/Overseer_1_v1m", 1f);
	}

	public static AudioClip RallyAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CharacterActions/Rally_v1m", 0.7f);
	}

	public static AudioClip CombatAttackAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CombatScreen/HL_BATTLE_Attack_8_final", 1f);
	}

	public static AudioClip CharacterDiesAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CombatScreen/HL_BATTLE_You_Win_final", 1f);
	}

	public static AudioClip EnemyDiesAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CombatScreen/HL_BATTLE_Attack_Electric_2_final", 0.9f);
	}

	public static AudioClip NotIntegrated()
	{
		return GetAudioClip("Audio/SoundFX/NotIntegrated", 1f);
	}

	/// <summary>
	/// Hover picks one of two button sounds, both stored at 0.1.
	/// </summary>
	public static AudioClip MainMenuButtonHover()
	{
		return GetAudioClip("Audio/SoundFX/Boutons_03", "Audio/SoundFX/Boutons_05", 0.1f);
	}

	public static AudioClip MainMenuButtonClick()
	{
		return GetAudioClip("Audio/SoundFX/Boutons_04", 0.1f);
	}

	public static AudioClip LevelUpSound()
	{
		return GetAudioClip("Audio/SoundFX/GameActions/HL_Level_Up_02_FM", 1f);
	}

	public static AudioClip BattleScreenDiceRattle()
	{
		// This is recorded as 1.2, and GetVolumeForAudioClip returns that value unchanged.
		return GetAudioClip("Audio/SoundFX/CombatScreen/HL_BATTLE_Buton_Count_01", 1.2f);
	}

	public static AudioClip WithdrawAudioClip()
	{
		return GetAudioClip("Audio/SoundFX/CombatScreen/HL_BATTLE_Withdraw_02_FM", 1f);
	}

	public static AudioClip ClickOnUseItemAudioClip()
	{
		// Picks one of two button sounds per call at full volume.
		return GetAudioClip("Audio/SoundFX/StmCstl_Btn_2", "Audio/SoundFX/StmCstl_Btn_4", 1f);
	}

	public static AudioClip YouWinBattleSound()
	{
		return GetAudioClip("Audio/SoundFX/CombatScreen/HL_BATTLE_You_Win_01_FM", 0.9f);
	}

	public static AudioClip YouLostBattleSound()
	{
		return GetAudioClip("Audio/SoundFX/HL_YouLostBattleSound", 1f);
	}

	public static AudioClip DefeatScreenSound()
	{
		return GetAudioClip("Audio/SoundFX/GameActions/HL_MAIN_Defeat_A_final", 1f);
	}

	public static AudioClip VictoryScreenSound()
	{
		return GetAudioClip("Audio/SoundFX/HL_Victory_Screen_Sound", 1f);
	}
}
