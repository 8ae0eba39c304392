/*
 * Searches the hotspot graph around a starting hotspot through each hotspot's AdjacentSectors. The
 * random-destination search runs a depth-first walk that shares one path list and one dictionary
 * of per-hotspot results, keeping the shortest walk found for each hotspot. It then picks at
 * random among hotspots reached at exactly the requested jump count through matching hotspots. The
 * secure-path check is a separate breadth-first search.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxveVel.Public
{
    public static class SectorsPathfinding
    {
        #region Find path and Destination

        /// <summary>
        /// Per-hotspot record of the walk from the start, whether that walk used every jump, and
        /// whether the hotspot had the state the search required.
        /// </summary>
        public class SearchAdjacentSectorsResult
        {
            public IHotspotState[] Path;
            public bool IsFinalJump;
            public bool MeetsTravelCondition;
        }

        public enum SearchAdjacentSectorsSearchType
        {
            // Result usually discarded, search for side effects in list of hotspots
            FindEnemyHotspotAtMaximumJumps,

            // Result *must* be used, represents the destination only at maximum jumps
            FindSecuredHotspotAtFinalJump
        }

        public static SearchAdjacentSectorsResult SearchAdjacentSectorsAndPickRandomHotspot(IHotspotState hotspot, int numberOfJumps, SearchAdjacentSectorsSearchType searchType)
        {
            DebugUtils.Assert(numberOfJumps > 0, "Invalid numberOfJumps!");
            
            Dictionary<IHotspotState, SearchAdjacentSectorsResult> results = new Dictionary<IHotspotState, SearchAdjacentSectorsResult>();
            
            // Holds the start plus one hotspot per jump, so at most numberOfJumps+1 entries.
            List<IHotspotState> path = new List<IHotspotState>(numberOfJumps+1);
            path.Add(hotspot);
            
            // The start is stored with a one-entry path, so any walk back to it is skipped;
            // because its IsFinalJump stays false, it is never a choice.
            results.Add(hotspot, new SearchAdjacentSectorsResult() { Path = path.ToArray() });

            foreach(var adjacentHotspot in hotspot.AdjacentSectors)
            {
                FindAllHotspotsThatChangeStateInRadius_Recursive(adjacentHotspot, numberOfJumps - 1, results, path, searchType);
            }

            DebugUtils.Assert(path.Count == 1, "Invalid path stacking!");

            var choices = new List<SearchAdjacentSectorsResult>(results.Count);

            foreach (var curHotspot in results.Keys)
            {
                var result = results[curHotspot];

                var doesMatch = true;
                if (!result.IsFinalJump)
                {
                    doesMatch = false;
                }
                
                if (doesMatch)
                {
                    // Index 0 is the start, which has no travel condition. For example, with
                    // numberOfJumps 2 and FindSecuredHotspotAtFinalJump, path [A, B, C] is a
                    // choice only if B was Enemy and C was Secured.
                    for (int i = 1; i < result.Path.Length; ++i)
                    {
                        if (!results[result.Path[i]].MeetsTravelCondition)
                        {
                            doesMatch = false;
                            break;
                        }
                    }
                }

                if (doesMatch)
                {
                    choices.Add(result);
                }
            }

            // Null when nothing matches, so callers must handle it.
            if (choices.Count == 0)
                return null;

            var destination = Rnd.PickRandomElement<SearchAdjacentSectorsResult>(choices);

            DebugUtils.Assert(destination.Path.Length == (numberOfJumps + 1), "Number of jumps mismatch");
            return destination;
        }

        private static void FindAllHotspotsThatChangeStateInRadius_Recursive(IHotspotState hotspot, int jumpsLeft, Dictionary<IHotspotState, SearchAdjacentSectorsResult> results, List<IHotspotState> path, SearchAdjacentSectorsSearchType searchType)
        {
            path.Add(hotspot);

            HotspotState requiredState;
            switch (searchType)
            {
                case SearchAdjacentSectorsSearchType.FindEnemyHotspotAtMaximumJumps:
                    requiredState = HotspotState.Enemy;
                    break;
                case SearchAdjacentSectorsSearchType.FindSecuredHotspotAtFinalJump:
                    // Intermediate hotspots must be Enemy; only the last jump needs Secured.
                    requiredState = (jumpsLeft == 0 ? HotspotState.Secured : HotspotState.Enemy);
                    break;
                default:
                    throw new System.Exception("Invalid searchType!");
            }


            var doesMatch = hotspot.State == requiredState;

            var shouldSkip = false;
            SearchAdjacentSectorsResult result;
            if (results.ContainsKey(hotspot))
            {
                result = results[hotspot];
                // A stored walk is replaced only by a strictly shorter one. This also stops
                // cycles, since a hotspot already on the current path has a stored walk no longer
                // than the current one.
                shouldSkip = path.Count >= result.Path.Length;
            }
            else
            {
                result = new SearchAdjacentSectorsResult();
                results.Add(hotspot, result);
            }

            if (!shouldSkip)
            {
                result.Path = path.ToArray();
                // Overwriting with a shorter walk can clear IsFinalJump, so a hotspot that can be
                // reached in fewer jumps drops out of the choices.
                result.IsFinalJump = jumpsLeft == 0;
                result.MeetsTravelCondition = doesMatch;

                // Only matching hotspots are walked through, and none beyond the last jump.
                if ((doesMatch) && (jumpsLeft > 0))
                {
                    foreach(var adjacentHotspot in hotspot.AdjacentSectors)
                    {
                        FindAllHotspotsThatChangeStateInRadius_Recursive(adjacentHotspot, jumpsLeft - 1, results, path, searchType);
                    }
                }
            }

            // Pops this hotspot so the shared path matches the caller's depth again.
            path.RemoveAt(path.Count-1);
        }

        #endregion

        #region Secure path

        /// <summary>
        /// Breadth-first search from h1 that expands only from h1 and from Secured hotspots. h2
        /// counts as reached whatever its state, and h1 == h2 returns true at once.
        /// </summary>
        public static bool AreTwoSectorsLinkedByASecurePath(IHotspotState h1, IHotspotState h2)
        {
            Queue<IHotspotState> frontier = new Queue<IHotspotState>();
            HashSet<IHotspotState> visited = new HashSet<IHotspotState>();

            frontier.Enqueue(h1);
            visited.Add(h1);

            while(frontier.Count > 0)
            {
                var current = frontier.Dequeue();
                if (current == h2)
                {
                    return true;
                }

                if ((current == h1) || (current.State == HotspotState.Secured))
                {
                    foreach(var adjacent in current.AdjacentSectors)
                    {
                        if (false == visited.Contains(adjacent))
                        {
                            frontier.Enqueue(adjacent);
                            // Marking on enqueue means each hotspot is queued at most once.
                            visited.Add(adjacent);
                        }
                    }
                }
            }

            return false;
        }

        #endregion

    }
}
