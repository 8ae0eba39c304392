/*
 * Base for random events, plus helpers that pick target sectors from the map. Every helper starts
 * from the secured hotspots that GetOwnedHotspots collects. Each one then filters by occupants,
 * fortification HP or adjacency to enemy sectors, and picks uniformly with Rnd. A picker returns
 * null when nothing qualifies.
 */
using System.Collections.Generic;
using IxveVel.InternalGameCode;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;
using UnityEngine;

public abstract class BaseDeusExEvent : IDeusExEvent
{
    public abstract void Trigger();
    public abstract float RelativeTriggerChance { get; }
    public abstract IHotspotState ChosenHotspot { get; }

    public virtual bool CanTrigger()
    {
        return true;
    }

    /// <summary>
    /// Only Secured hotspots count. With withoutPeople set, hotspots that hold any character are
    /// also dropped.
    /// </summary>
    protected List<IHotspotState> GetOwnedHotspots(bool withoutPeople) {
        List<IHotspotState> ownedHotspots = new List<IHotspotState>();
        GameState.Instance.VisitAllHotspots((IHotspotState h) => {
            if (h.State == HotspotState.Secured)
            {
                if (!withoutPeople || h.GetAllCharacters().Count == 0)
                {
                    ownedHotspots.Add(h);
                }
            }
        }, true);
        return ownedHotspots;
    }

    protected IHotspotState PickRandomOwnedSectorWithoutPeople() {
        List<IHotspotState> ownedSectorsWithoutPeople = GetOwnedHotspots(true);

        if (ownedSectorsWithoutPeople.Count == 0)
        {
            return null;
        }

        return Rnd.PickRandomElement(ownedSectorsWithoutPeople);
    }

	/// <summary>
	/// Keeps owned sectors that have fortification HP above 0 and at least one adjacent enemy
	/// sector.
	/// </summary>
	protected IHotspotState PickRandomSectorWithFortificationsAdjacentToEnemy() {
        List<IHotspotState> ownsSectors = GetOwnedHotspots(false);

        List<IHotspotState> candidates = new List<IHotspotState>();
        foreach (IHotspotState sector in ownsSectors) {
            if (sector.CurrentSectorHP > 0) {
                // MoveNext on a fresh enumerator tests for any element without building a list.
                bool hasAdjacent = sector.AdjacentEnemySectors.GetEnumerator().MoveNext();

                if (hasAdjacent) {
                    candidates.Add(sector);
                }
            }
        }

        if (candidates.Count == 0) {
            return null;
        }

        return Rnd.PickRandomElement(candidates);
    }

    /// <summary>
    /// The break after the first addition adds each owned sector at most once.
    /// </summary>
    protected List<IHotspotState> FindAllSecuredHotspotsWithAdjacentEnemySectors()
    {
        List<IHotspotState> ownsSectors = GetOwnedHotspots(false);

        List<IHotspotState> adjacentEnemies = new List<IHotspotState>();
        foreach (IHotspotState sec in ownsSectors)
        {
            foreach (IHotspotState enemSec in sec.AdjacentEnemySectors)
            {
                if (!adjacentEnemies.Contains(enemSec))
                {
                    adjacentEnemies.Add(sec);
                    break;
                }
            }
        }
        return adjacentEnemies;
    }

    /// <summary>
    /// Collects the distinct enemy sectors that border any owned sector. Deduplication keeps a
    /// sector shared by several owned neighbours from gaining extra odds in the random pick.
    /// </summary>
    protected IHotspotState PickRandomAdjacentEnemyHotspot()
    {
        List<IHotspotState> ownsSectors = GetOwnedHotspots(false);

        List<IHotspotState> adjacentEnemies = new List<IHotspotState>();
        foreach (IHotspotState sec in ownsSectors)
        {
            foreach (IHotspotState enemSec in sec.AdjacentEnemySectors)
            {
                if (!adjacentEnemies.Contains(enemSec))
                {
                    adjacentEnemies.Add(enemSec);
                }
            }
        }

        if (adjacentEnemies.Count == 0)
        {
            return null;
        }

        return Rnd.PickRandomElement(adjacentEnemies);
    }
}
