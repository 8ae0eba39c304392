/*
 * Picks at most one event per end-of-turn report. A deus ex event comes first when its turn
 * counter fires; otherwise a cat event; otherwise an exploration event for one of the sectors
 * queued since the last report. For exploration, a random character in the sector gets a roll for
 * a loot or blueprint event, then a weighted pick among exploration events not yet played this
 * game. The played list lives in saved game data and is cleared and retried when nothing is left.
 * A disposable scope sets a static flag that makes queuing trigger at once and lets characters
 * from anywhere on the map take part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;
using Random = UnityEngine.Random;

namespace IxveVel.InternalGameCode
{
    /// <summary>
    /// Sets a process-wide static flag for its lifetime. It is meant for a using block, and Dispose
    /// clears the flag.
    /// </summary>
    public class GetSectorDebugCommandScope : IDisposable
    {
        private static bool _shouldSkipRandomEvents;

        public GetSectorDebugCommandScope()
        {
            if (IsGettingSectorViaDebugCommand)
            {
                // Throws before touching the flag, so an outer scope keeps its state.
                throw new Exception("Do not embed 'ShouldSkipRandomEvents' scopes!");
            }

            _shouldSkipRandomEvents = true;
        }

        public static bool IsGettingSectorViaDebugCommand { get { return _shouldSkipRandomEvents; } }

        public void Dispose()
        {
            DebugUtils.Assert(_shouldSkipRandomEvents, "Should be 'true' at this point!");
            _shouldSkipRandomEvents = false;
        }
    }

    public static class RandomEventsManager
    {
        private const string PLAYED_EVENTS_TOKEN = "PLAYED_EVENTS_TOKEN";
        /// <summary>
        /// Per-hotspot key that marks a sector as having queued its one event.
        /// </summary>
        private static string PLAYED_EVENT_IN_SECTOR_TOKEN = "ALREADY_PLAYED_RND_EVENT";

        /// <summary>
        /// Shared static queue. QueueHotspotForRandomEvents fills it, each report drains at most
        /// one hotspot, and OnEndOfTurnReport clears the rest.
        /// </summary>
        private static List<HotspotInternal> _queuedHotspotsForRandomEvent = new List<HotspotInternal>();

        private static void ClearPlayedEventsFromSaveGame()
        {
            GameManager.Instance.ClearDataToken(PLAYED_EVENTS_TOKEN);
        }

        private static bool HasEventBeenPlayed(IRandomEvent randomEvent, List<string> playedTypes)
        {
            // Matching by full type name makes two instances of the same event type count as one
            // played event.
            string fullname = randomEvent.GetType().FullName;

            // We don't play the same event multiple in the same game!
            // But we do when replaying the game!
            return playedTypes.Contains(fullname);
        }

        private static void AddRandomEventIfAvailable(ICharacterState character,
                                                      List<string> playedTypes,
                                                      IRandomEvent newRandomEvent,
                                                      List<IRandomEvent> randomEvents,
                                                      List<float> weights,
                                                      ref float totalWeights)
        {
            // Adds only unplayed events that can trigger for this character. The weight goes into
            // the parallel list at the same index, and the total feeds the weighted pick.
            if (!HasEventBeenPlayed(newRandomEvent, playedTypes) && newRandomEvent.CanTrigger(character))
            {
                randomEvents.Add(newRandomEvent);
                weights.Add(newRandomEvent.RelativeTriggerChance);
                totalWeights += newRandomEvent.RelativeTriggerChance;
            }
        }

        private static void AddDeusExEventIfAvailable(IDeusExEvent newDeusExEvent,
                                                      List<IDeusExEvent> deusExEvents,
                                                      List<float> weights,
                                                      ref float totalWeights)
        {
            // Deus ex events have no played-list filter, so they can repeat.
            if (newDeusExEvent.CanTrigger())
            {
                deusExEvents.Add(newDeusExEvent);
                weights.Add(newDeusExEvent.RelativeTriggerChance);
                totalWeights += newDeusExEvent.RelativeTriggerChance;
            }
        }

        #region Entry point!

        public static void OnEndOfTurnReport()
        {
            // Short-circuits: a cat event is tried only if no deus ex event fired, and a hotspot
            // event only if neither did.
            if (!TryTriggerDeusExEvent() && !TryTriggerCatEvent())
            {
                TryTriggerRandomHotspotEvent();
            }
            // Any hotspots still queued are dropped. Their sector flag is already set, so they
            // will not queue again.
            _queuedHotspotsForRandomEvent.Clear();
        }

        #endregion

        private static bool TryTriggerLootEvent(IHotspotState location, ICharacterState character)
        {
            // Continues only when the roll is 33 or less. Otherwise the caller moves on to the
            // weighted exploration events.
            if (Rnd.PercentRoll() > 33)
            {
                return false;
            }

            // Fall back to lootable items when no more blueprints can be picked
            bool hasBluePrint = !GameConfig.MapsThatHaveNoBlueprints.Contains(GameState.Instance.CurrentMapLevel);

            List<IItemLogic> newlyCraftableItems = GameConfig.GetNotYetCraftableItemsForMapLevel(GameState.Instance.CurrentMapLevel);
            // Falls back to lootable items when this map gives no blueprints or none are left to
            // unlock. hasBluePrint then switches to the loot event pool.
            if (newlyCraftableItems.Count == 0 || !hasBluePrint)
            {
                newlyCraftableItems = GameConfig.GetLootableItems(GameState.Instance.CurrentMapLevel);
                hasBluePrint = false;
            }
            if (newlyCraftableItems.Count == 0)
            {
                return false;
            }

            // We pick one of those events at random
            IItemLogic lootedItem = Rnd.PickRandomElement(newlyCraftableItems);
            IEnumerable<BaseLootEvent> playableEvents;
            if (hasBluePrint)
            {
                playableEvents = GameConfig.GetBlueprintEvents();
            }
            else
            {
                playableEvents = GameConfig.GetLootEvents();
            }

            // One random event is picked and checked once. If it cannot trigger for this
            // character, there is no retry and the method returns false.
            BaseLootEvent chosenEvent = Rnd.PickRandomElement(new List<BaseLootEvent>(playableEvents));
            if (chosenEvent.CanTrigger(character))
            {
                using (new ZoomOnHotspotScope(location))
                {
                    // The item is set before Trigger, inside the zoom scope.
                    chosenEvent.ItemToLoot = lootedItem;
                    chosenEvent.Trigger(location, character);
                }
                return true;
            }

            return false;
        }

        private static bool TryTriggerCatEvent()
        {
            if (!Map01StoryBurrito.ShouldStartDistributingCatItems)
            {
                return false;
            }

            if (Rnd.PercentRoll() <= 0)
            {
                BaseCatEvent catEvent = Rnd.PickRandomElement(new List<BaseCatEvent>(GameConfig.GetCatItemEvents()));
                if (catEvent.CanTrigger())
                {
                    catEvent.Trigger();
                    return true;
                }
            }
            return false;
        }

        private static bool TryTriggerDeusExEvent()
        {
            // The counter is keyed in the current map's data. Its settings are reapplied on each
            // call before the check.
            RandomTurnEvent deusExTurnTrigger = new RandomTurnEvent(GameState.Instance.CurrentMapData, "DEUS_EX_EVENTS_RANDOM_COUNTER");
            deusExTurnTrigger.MinimumTurn = 5;
            deusExTurnTrigger.RecurringInterval = 5;
            deusExTurnTrigger.RandomWait = 0;

            if (!deusExTurnTrigger.IsTriggeredThisTurn(GameManager.Instance.CurrentTurn))
            {
                return false;
            }

            List<IDeusExEvent> deusExEvents = new List<IDeusExEvent>();
            List<float> weights = new List<float>();
            float totalWeights = 0f;
            foreach (IDeusExEvent deusExEvent in GameConfig.GetDeusExEvents())
            {
                AddDeusExEventIfAvailable(deusExEvent, deusExEvents, weights, ref totalWeights);
            }

            // With no triggerable events the method returns false, so cat and hotspot events still
            // get a chance.
            if (deusExEvents.Count > 0)
            {
                IDeusExEvent deusExEvent = Rnd.PickRandomElement(deusExEvents, weights, totalWeights);
                using (new ZoomOnHotspotScope(deusExEvent.ChosenHotspot))
                {
                    deusExEvent.Trigger();
                }
                return true;
            }
            return false;
        }

        private static bool TriggerRandomEventInternal(HotspotInternal mainHotspot)
        {
            // Fetches the list of events that were already played!
            List<string> playedTypes;
            // A list built fresh here is stored only once an event actually plays.
            if (GameManager.Instance.HasData(PLAYED_EVENTS_TOKEN))
            {
                playedTypes = (List<string>)GameManager.Instance.GetData(PLAYED_EVENTS_TOKEN, null);
                DebugUtils.Assert(playedTypes != null, "should not be null");
            }
            else
            {
                playedTypes = new List<string>();
            }

            List<ICharacterState> characters = mainHotspot.GetAllCharacters();
            // Only under the debug scope, an empty sector borrows the whole party so an event can
            // still run.
            if (GetSectorDebugCommandScope.IsGettingSectorViaDebugCommand && characters.Count == 0)
            {
                // Force perform random event even when outside map ...
                characters = new List<ICharacterState>(GameManager.Instance.GetPeopleList());
                DebugUtils.LogInfo("Picking random character anywhere on map to perform random event since sector was gained via the SHIFT+click debug command");
            }
            // Returns true so the caller neither clears the played list nor throws.
            if (characters.Count == 0)
            {
                // Skipping random event because nobody is in the sector ...
                return true;
            }

            ICharacterState character = Rnd.PickRandomElement(characters);

            // Loot and blueprint events are not added to the played list.
            if (TryTriggerLootEvent(mainHotspot, character))
            {
                return true;
            }

            List<IRandomEvent> validEvents = new List<IRandomEvent>();
            List<float> weights = new List<float>();
            float totalWeights = 0f;
            foreach (IRandomEvent randomEvent in GameConfig.GetExplorationEvents())
            {
                AddRandomEventIfAvailable(character, playedTypes, randomEvent, validEvents, weights, ref totalWeights);
            }

            if (validEvents.Count > 0)
            {
                IRandomEvent randomEvent = Rnd.PickRandomElement(validEvents, weights, totalWeights);
                using (new ZoomOnHotspotScope(mainHotspot))
                {
                    randomEvent.Trigger(mainHotspot, character);
                }

                // back up events played for the current map ...
                playedTypes.Add(randomEvent.GetType().FullName);
                // Stores the list, including the new entry, back into saved game data.
                GameManager.Instance.StoreData(PLAYED_EVENTS_TOKEN, playedTypes);
                return true;
            }
            // False means every exploration event has been played or cannot trigger. The caller
            // then clears the list and retries.
            return false;
        }

        private static bool AlreadyPlayedEventInSector(HotspotInternal hotspot)
        {
            // A sector with no flag stored reads as not played.
            return (bool)hotspot.GetData(PLAYED_EVENT_IN_SECTOR_TOKEN, false);
        }

        private static void SetPlayFlagInSector(HotspotInternal hotspot)
        {
            hotspot.StoreData(PLAYED_EVENT_IN_SECTOR_TOKEN, true);
        }

        private static bool TryTriggerRandomHotspotEvent()
        {
            HotspotInternal bestCandidate = null;
            _queuedHotspotsForRandomEvent.RemoveAll(h => h == null); // sectors of a map left before its report
            // Picks at random, discarding sectors that are no longer secured, until a secured one
            // is found or the queue is empty.
            while (_queuedHotspotsForRandomEvent.Count > 0 && bestCandidate == null)
            {
                bestCandidate = Rnd.PickRandomElement(_queuedHotspotsForRandomEvent);

                // Do not let sectors that are no longer secured trigger a random event!
                if (bestCandidate.State != HotspotState.Secured)
                {
                    _queuedHotspotsForRandomEvent.Remove(bestCandidate);
                    DebugUtils.LogWarning("Hotspot '{0}' changed to '{1}' state so we cannot trigger an exploration event there!",
                                          bestCandidate.gameObject.name, bestCandidate.State);
                    bestCandidate = null;
                }
            }

            if (bestCandidate == null)
            {
                return false;
            }
            // Removed from the queue so the same hotspot cannot be picked again.
            _queuedHotspotsForRandomEvent.Remove(bestCandidate);

            // First pass, we want to skip events that we've already visited ...
            if (!TriggerRandomEventInternal(bestCandidate))
            {
                // We ran out of uncommon events, retrigger *some* even if we've already been there ...
                ClearPlayedEventsFromSaveGame();
                if (!TriggerRandomEventInternal(bestCandidate))
                {
                    // Reached only when even an empty played list yields no event, the loot roll
                    // fails, and the sector has characters.
                    throw new Exception("Did not find any random event to trigger even after clearing the shuffle list!");
                }
            }
            return true;
        }

        public static void QueueHotspotForRandomEvents(HotspotInternal hotspot)
        {
            // The tutorial map never queues events.
            if (GameManager.Instance.IsTutorialMap)
            {
                // None in tutorial level ...
                return;
            }

            // This handles repeat visits for cross-map-passage sectors that may exist more than once ?!
            if (AlreadyPlayedEventInSector(hotspot))
            {
                DebugUtils.LogInfo("Skipping Random Event because already played for sector ...");
                return;
            }

            // Queue ONE event for a SECTOR. Not for every hotspot inside the sector!
            SetPlayFlagInSector(hotspot);

            // The flag set above means this sector is queued only once.
            _queuedHotspotsForRandomEvent.Add(hotspot);
            // Triggers straight away under the debug scope. The pick is random over the whole
            // queue, so it may not be this hotspot.
            if (GetSectorDebugCommandScope.IsGettingSectorViaDebugCommand)
            {
                // OK for debug code to trigger event right now!
                // Movement can be continue right away ...
                TryTriggerRandomHotspotEvent();
            }
        }
    }
}
