using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable so the OriginalSpawn entries can be edited in the inspector.
/// </summary>
[Serializable]
public class EnemySpawnInfo
{
    public string TypeName;     // Type of zombie
    public int Amount;          // Number of zombies of this type to spawn
}

/// <summary>
/// Sectors are 'tied' to each other via the inspector by each one having a list of sectors they're connected to. Also
/// stores their spawn and defense information (originally this was in GameManager, but it was easier to work with
/// all of a sector's spawn info w/ the sector itself).
/// </summary>
public class Sector : MonoBehaviour
{
    public AggroType Aggro = AggroType.Normal;  // Becomes more aggressive as zombies are 'unlocked'
    /// <summary>
    /// Links are set per sector in the inspector, so a link here is not added to the other sector's
    /// list.
    /// </summary>
    public List<GameObject> LinkedSectors;      // Linked sectors

    // Zombie spawning stuff
    public int OriginalSpawnNumberOfSwarms = 1; // Total # of swarms in a sector (SuperSwarm or Swarms)
    public int SpawnFrenzySwarms;
    public int SpawnSuperSwarm;
    public List<EnemySpawnInfo> OriginalSpawn;

    // Defense and other stats
    public int SectorCurrentDefense;            // Amount of defense currently in a sector
    public int SectorMaxDefense;                // Maximum possible defense in a room
    public int SectorStatLeadership;            // Leadership given by a sector (assigned in gameplay editor)
    public int SectorStatFood;                  // Food given by a sector (assigned in gameplay editor)
    public int SectorStatScraps;                // Scraps given by a sector (assigned in gameplay editor)
    public bool EnableRandomEvents;             // Enable random events to occur in this sector
}
