/*
 * Runs from a secured hotspot and, at upkeep, shells every enemy-held sector among the linked
 * sector's active neighbours. Each assignee gains XP, a fire animation and one staggered explosion
 * per enemy sector are queued, and scraps are deducted. The cost is recomputed on each use as the
 * number of enemy neighbours times the per-sector cost. That same figure drives the tooltip, the
 * UI reservation and the check that allows enabling.
 */
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class BombardmentMapTask : BaseMapTask
    {
        public BombardmentMapTask()
        {

        }

        public override Sprite TaskSprite
        {
            get
            {
                return Resources.Load<Sprite>("UI/TaskIcons/BombardmentTaskIcon");
            }
        }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskBombardmentGeneralTooltip", GameConfig.BombardmentScrapsCostPerSector); }
        }

        /// <summary>
        /// A zero cost means no enemy neighbour, so a separate message is shown; otherwise the
        /// total and per-sector costs are passed.
        /// </summary>
        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            int numScrapsNeeded = GetScrapsNeeded();
            if (numScrapsNeeded == 0)
            {
                return Text.Get("MapTaskBombardment020");
            }
            else
            {
                return Text.Get("MapTaskBombardment010", numScrapsNeeded, GameConfig.BombardmentScrapsCostPerSector);
            }
        }

        public override int SortOrder
        {
            get { return 5; }
        }

        public override void PerformTaskAtUpkeep()
        {
            foreach (ICharacterState person in GetInvolvedCharacters())
            {
                person.GainXP(GameConfig.XPGainForBombardment);
            }

            SpecialMapAnimation anim1 = new SpecialMapAnimation("Anim/AnimSpecialAction/Bombardment/BombardmentFire", 0f, 0.1f, _data.LinkedHotspot.HotspotComponent.transform, SoundsConfig.BombardFuseAudioClip());
            MapAnimator.AddAnimationToQueue(_data.LinkedHotspot, anim1);

            // The first explosion gets a start offset of 1.0 and each later one 0.2 more: three
            // enemy sectors get 1.0, 1.2 and 1.4.
            float totalTimeToNotAnimate = 1.0f;
            foreach (SectorInternal sector in _data.LinkedHotspot.LinkedSector.ActiveLinkedSectors)
            {
                if (sector.MainHotspot.State == HotspotState.Enemy)
                {
                    SpecialMapAnimation anim2 = new SpecialMapAnimation("Anim/AnimSpecialAction/Bombardment/BombardmentExplosion", totalTimeToNotAnimate, 1.0f, 
                        sector.MainHotspot.HotspotComponent.transform, SoundsConfig.BombardExplosionAudioClip());
                    MapAnimator.AddAnimationToQueue(_data.LinkedHotspot, anim2);
                    totalTimeToNotAnimate += 0.2f;
                }
            }

            // The cost is recomputed here from the sectors' states at this moment, not taken from
            // the value checked when enabling.
            GameManager.Instance.ModifyCurrentScraps(-GetScrapsNeeded());
            base.PerformTaskAtUpkeep();
        }

        /// <summary>
        /// Example: with three active linked sectors, two of them enemy-held, and a per-sector cost
        /// of 5, the result is 10; with none enemy-held it is 0.
        /// </summary>
        private int GetScrapsNeeded()
        {
            int pointsNeeded = 0;
            foreach (SectorInternal sector in _data.LinkedHotspot.LinkedSector.ActiveLinkedSectors)
            {
                if (sector.MainHotspot.State == HotspotState.Enemy)
                {
                    pointsNeeded += GameConfig.BombardmentScrapsCostPerSector;
                }
            }
            return pointsNeeded;
        }

        /// <summary>
        /// A disabled task reserves nothing and adds no reason; when enabled it reserves the
        /// current cost and appends one reason line to the caller's list.
        /// </summary>
        public override ResourcesBag GetNeededResourcesForUI(List<GameManager.ReservedResourceInfo> reasons)
        {
            ResourcesBag neededResources = new ResourcesBag();

            if (!IsTaskEnabled())
            {
                return neededResources;
            }

            neededResources.Scraps = GetScrapsNeeded();

            reasons.Add(new GameManager.ReservedResourceInfo()
            {
                ResType = ResourceType.Scraps,
                Reason = string.Format(
                    "[b][FF0000]-{0}[-]$$scraps$$ currently removed for [i]Bombardment[/i] action this turn[/b]",
                    neededResources.Scraps)
            });



            return neededResources;
        }

        /// <summary>
        /// Needs at least one enemy neighbour and enough displayed scraps for all of them; a cost
        /// of 10 with 9 scraps refuses.
        /// </summary>
        public override bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            int numScrapsNeeded = GetScrapsNeeded(); 
            return numScrapsNeeded > 0 && GameManager.Instance.CurrentScrapsDisplay >= numScrapsNeeded;
        }

        public override void OnAssignPlaySound()
        {
            GameManager.Instance.PlayOneShotSound(SoundsConfig.BombardExplosionAudioClip());
            base.OnAssignPlaySound();
        }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            return hotspot.State == HotspotState.Secured;
        }
    }
}
