/*
 * Raises the hotspot's sector HP and resource generation while assigned, by a strength derived
 * from the assignees' combined Medicine stat. Each boost is capped by the room left below its
 * maximum. The amounts actually added are stored through StoreData under two keys so that removal
 * subtracts exactly them. Each assignment change removes the stored boost and applies it again for
 * the current assignees, enabling applies it, and disabling removes it. At upkeep it charges a
 * fixed scrap cost and gives XP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class FlashFortifyMapTask : BaseMapTask
    {
        /// <summary>
        /// Keys for the boosts actually applied, which may be below the computed strength when a
        /// stat was near its maximum.
        /// </summary>
        private const string SECTOR_HP_INCREMENT = "SECTOR_HP_INCREMENT";
        private const string SECTOR_RALLY_INCREMENT = "SECTOR_RALLY_INCREMENT";

        public FlashFortifyMapTask()
        {
        }

        public override Sprite TaskSprite
        {
            get
            {
                return Resources.Load<Sprite>("UI/TaskIcons/OverseerTaskIcon");
            }
        }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskOverseerGeneralToolTip"); }
        }

        /// <summary>
        /// A zero cost means defense and resources are both at their maxima, so there is nothing to
        /// boost.
        /// </summary>
        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {

            int scrapsNeeded = GetScrapsNeeded();
            if (scrapsNeeded == 0)
            {
                return Text.Get("MapTaskOverseer020");
            }
            else
            {
                int strength = GetOverseerStrength(newAssignees);
                return Text.Get("MapTaskOverseer010", strength, strength, scrapsNeeded);
            }
        }

        /// <summary>
        /// Example: combined Medicine 7 with a factor of 0.5 gives 3.5, which CeilToInt rounds up
        /// to 4.
        /// </summary>
        private int GetOverseerStrength(List<ICharacterState> assignedPeople)
        {
            int stat = StatUtils.GetCombinedStat(Stat.Medicine, assignedPeople);
            return Mathf.CeilToInt(stat * GameConfig.OverseerNumberOfFortificationPointsToAddPerAcademicPoint);
        }

        public override void PerformTaskAtUpkeep()
        {
            // The fixed cost is charged even if the sector has since reached its maxima.
            GameManager.Instance.ModifyCurrentScraps(-GameConfig.OverseerFixedCostInScraps);
            foreach (ICharacterState person in GetInvolvedCharacters())
            {
                person.GainXP(GameConfig.XPGainForOverseer);
            }
            base.PerformTaskAtUpkeep();
        }

        private int SectorHPIncrementSavedValue
        {
            get
            {
                // Reads 0 when nothing is stored; the cast expects an int to have been stored.
                return (int)GetData(SECTOR_HP_INCREMENT, 0);
            }
            set
            {
                StoreData(SECTOR_HP_INCREMENT, value);
            }
        }

        private int SectorRallyIncrementSavedValue
        {
            get
            {
                return (int)GetData(SECTOR_RALLY_INCREMENT, 0);
            }
            set
            {
                StoreData(SECTOR_RALLY_INCREMENT, value);
            }
        }

        private void ClearSavedValues()
        {
            ClearDataToken(SECTOR_HP_INCREMENT);
            ClearDataToken(SECTOR_RALLY_INCREMENT);
        }

        public override int SortOrder
        {
            get
            {
                return 7;
            }
        }


        /// <summary>
        /// Removing before reapplying keeps the stored amounts matching the current assignees, even
        /// after a change of stats in between; with no assignees the animation is skipped.
        /// </summary>
        public override void OnCharactersAssignationChangeForTask()
        {
            //Cheaper to Disable and then Enable when people clicks to improve Overseer effectiveness. Now everyone sees the change at each frame;
            DisableOverseerEffect();
            EnableOverseerEffectWithVisuals();
            base.OnCharactersAssignationChangeInSector();
        }

        /// <summary>
        /// Example: strength 4 with max HP 20 and current HP 18 adds and stores only 2; the same
        /// strength is then capped separately against the resource-generation ceiling.
        /// </summary>
        private void EnableOverseerEffect()
        {
            int boostingFortification = GetOverseerStrength(GetInvolvedCharacters());
            int availablePointsToModify = _data.LinkedHotspot.MaxSectorHP - _data.LinkedHotspot.CurrentSectorHP;
            DebugUtils.Assert(availablePointsToModify >= 0, "Should not have negative value here!");
            SectorHPIncrementSavedValue = Mathf.Min(boostingFortification, availablePointsToModify);

            _data.LinkedHotspot.CurrentSectorHP += SectorHPIncrementSavedValue;

            int boostingRally = GetOverseerStrength(GetInvolvedCharacters());
            int availableRallyPointsToModify = _data.LinkedHotspot.LinkedSector.SectorStatResourcesMaxValue - _data.LinkedHotspot.ResourcesGenerationCurrentValue;
            DebugUtils.Assert(availableRallyPointsToModify >= 0, "Should not have negative value here!");
            SectorRallyIncrementSavedValue = Mathf.Min(boostingRally, availableRallyPointsToModify);

            _data.LinkedHotspot.ResourcesGenerationCurrentValue += SectorRallyIncrementSavedValue;
        }

        private void EnableOverseerEffectWithVisuals()
        {
            EnableOverseerEffect();

            if (GetInvolvedCharacters().Count > 0)
            {
                UnityEngine.Object prefab = Init.LoadPrefab("Anim/AnimSpecialAction/Overseer/Overseer");
                GameObject go = (GameObject)GameObject.Instantiate(prefab);
                bool first = true;
                // GetComponentsInChildren includes the root, so every transform in the prefab
                // becomes its own animation at the hotspot; only the first carries the sound, so
                // it plays once, and the template is destroyed afterwards.
                foreach (Transform t in go.transform.GetComponentsInChildren<Transform>())
                {
                    SpecialMapAnimation specialAnim = new SpecialMapAnimation(t.gameObject, 0, 0.1f, _data.LinkedHotspot.HotspotComponent.transform, first ? SoundsConfig.OverseerAudioClip() : null);
                    first = false;
                    specialAnim.TriggerMapAnim();
                }
                GameObject.Destroy(go);
            }
        }

        /// <summary>
        /// Skipped when nothing is stored; otherwise the stored amounts are subtracted and cleared,
        /// so a second call cannot subtract twice.
        /// </summary>
        private void DisableOverseerEffect()
        {
            if (SectorHPIncrementSavedValue > 0 || SectorRallyIncrementSavedValue > 0)
            {
                _data.LinkedHotspot.CurrentSectorHP -= SectorHPIncrementSavedValue;
                _data.LinkedHotspot.ResourcesGenerationCurrentValue -= SectorRallyIncrementSavedValue;
                ClearSavedValues();
            }
        }

        protected override void OnTaskEnabled()
        {
            EnableOverseerEffect();
            base.OnTaskEnabled();
        }

        protected override void OnTaskDisabled()
        {
            DisableOverseerEffect();
            base.OnTaskDisabled();
        }

        /// <summary>
        /// Base disabling runs first, subtracting the stored boost if the task was enabled, before
        /// the keys are cleared.
        /// </summary>
        protected override void OnAllUnassigned()
        {
            base.OnAllUnassigned();
            ClearSavedValues();
        }

        /// <summary>
        /// Charged only while defense or resource generation sits below its maximum; at both maxima
        /// it is 0, which also blocks enabling.
        /// </summary>
        private int GetScrapsNeeded()
        {
            if (_data.LinkedHotspot.LinkedSector.SectorStatDefenseCurrentValue <
                _data.LinkedHotspot.LinkedSector.SectorStatDefenseMaxValue ||
                _data.LinkedHotspot.ResourcesGenerationCurrentValue <
                _data.LinkedHotspot.LinkedSector.SectorStatResourcesMaxValue)
            {
                return GameConfig.OverseerFixedCostInScraps;
            }
            return 0;
        }

        /// <summary>
        /// Reserves the fixed cost whenever enabled, the same amount upkeep charges.
        /// </summary>
        public override ResourcesBag GetNeededResourcesForUI(List<GameManager.ReservedResourceInfo> reasons)
        {
            ResourcesBag neededResources = new ResourcesBag();

            if (!IsTaskEnabled())
            {
                return neededResources;
            }

            neededResources.Scraps = GameConfig.OverseerFixedCostInScraps;

            reasons.Add(new GameManager.ReservedResourceInfo()
            {
                ResType = ResourceType.Scraps,
                Reason = string.Format(
                    "[b][FF0000]-{0}[-]$$scraps$$ currently removed for [i]Overseer[/i] action this turn[/b]",
                    neededResources.Scraps)
            });



            return neededResources;
        }

        public override bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            //If we are auto-enabled we will allow it now to not remove scraps from the sectors
            if (IsTaskEnabled())
            {
                return true;
            }

            int numScrapsNeeded = GetScrapsNeeded();
            // Otherwise it needs something to boost and enough displayed scraps for the fixed
            // cost.
            return numScrapsNeeded > 0 && GameManager.Instance.CurrentScrapsDisplay >= numScrapsNeeded;
        }

        public override void OnAssignPlaySound()
        {
            base.OnAssignPlaySound();
        }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            return hotspot.State == HotspotState.Secured;
        }
    }
}
