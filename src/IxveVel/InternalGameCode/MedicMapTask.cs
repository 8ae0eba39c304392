/*
 * Runs a healing action in a secured sector. The assigned characters pool their Medicine into a
 * per-turn healing budget, and each healed HP costs one food. When the task is enabled, the food
 * cost measured against the current displayed food is frozen in saved data. At upkeep the cost is
 * recomputed with that reservation as the cap, the food is spent and HP is handed out one point at
 * a time across patients, with the healers first. The reservation is then cleared, an animation is
 * queued and XP is granted. Any change of assignees in the sector resets the activation.
 */
using System;
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class MedicMapTask : BaseMapTask
    {

        #region Save Data

        /// <summary>
        /// Key into this task's saved data, holding the food reserved when the task was enabled.
        /// </summary>
        private const string FOOD_RESERVED_FOR_HEALING = "FOOD_RESERVED_FOR_HEALING";
        /// <summary>'HP' of food reserved</summary>
        private int FoodReservedForHealingSavedValue
        {
            // Reads 0 when nothing has been stored, so "no reservation" and "reserved 0" look the
            // same.
            get { return (int)GetData(FOOD_RESERVED_FOR_HEALING, 0); }
            set
            {
                StoreData(FOOD_RESERVED_FOR_HEALING, value);
                DebugUtils.LogInfo("Reserved {0} food for healing", value);
            }
        }

        /// <summary>
        /// Removes the key rather than storing 0. The getter still reads 0 afterwards through its
        /// default.
        /// </summary>
        private void ClearFoodReservedForHealingSavedValue() { ClearDataToken(FOOD_RESERVED_FOR_HEALING); }

        #endregion

        public override Sprite TaskSprite { get { return Resources.Load<Sprite>("UI/TaskIcons/MedicTaskIcon"); } }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskMedicGenericTooltip"); }
        }

        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            // Runs the new assignees and the characters already involved through UnionList before
            // estimating, so the preview covers the whole prospective team.
            var unionCharacterListForTesting = BaseMapTask.UnionList(newAssignees, this.GetInvolvedCharacters());
            // Counts this task's own reservation as available. For example, 10 displayed food plus
            // 4 reserved gives a cap of 14.
            int maxFoodAvailable = GameManager.Instance.CurrentFoodDisplay + this.FoodReservedForHealingSavedValue;
            int totalHPHealed;
            int foodConsumed = CalculateHealingParameters(unionCharacterListForTesting, maxFoodAvailable, out totalHPHealed);
            // Zero food means nobody is hurt or no food could be spent, which gets the separate
            // message.
            if (foodConsumed == 0)
            {
                return Text.Get("MapTaskMedic020");
            }
            return Text.Get("MapTaskMedic010", totalHPHealed, foodConsumed);
        }

        /// <summary>
        /// Lazy iterator that yields the doctors first, in the given order, then every other
        /// character of the linked hotspot. The casts throw if a character is not a
        /// CharacterStateInternal.
        /// </summary>
        private IEnumerable<CharacterStateInternal> GetPatients(List<ICharacterState> doctors)
        {
            List<ICharacterState> patients = new List<ICharacterState>(this._data.LinkedHotspot.GetAllCharacters());

            // Put the assigned healers first in the queue!
            foreach (ICharacterState doctor in doctors)
            {
                // Keeps a doctor from appearing twice. A doctor who is not in the hotspot is still
                // yielded, because only the Remove fails.
                patients.Remove(doctor);
                yield return (CharacterStateInternal)doctor;
            }

            // Then put all other patients!
            foreach (ICharacterState patient in patients)
            {
                yield return (CharacterStateInternal)patient;
            }
        }

        /// <summary>
        /// Convenience overload for callers that only need the food cost and discard the HP count.
        /// </summary>
        private int CalculateHealingParameters(List<ICharacterState> doctors, int maxFoodAvailable)
        {
            int dummy;
            return CalculateHealingParameters(doctors, maxFoodAvailable, out dummy);
        }

        /// <summary>
        /// Gets the appropriate [maximum] HP healed per round for the specified number of healers.
        /// Return value is the number of FOOD consumed.
        /// </summary>
        private int CalculateHealingParameters(List<ICharacterState> doctors, int maxFoodAvailable, out int totalHPHealed)
        {
            // Assume nothing healed!
            totalHPHealed = 0;

            // The healing budget comes from the doctors' combined Medicine, rounded up, which
            // changes nothing for an int.
            int medicWisdom = StatUtils.GetCombinedStat(Stat.Medicine, doctors);
            // formula is now Medicine
            int healingPoints = Mathf.CeilToInt(medicWisdom * 1f);
            // A floor of one HP per turn, so Medicine 0 still allows 1 HP.
            healingPoints = Mathf.Max(healingPoints, 1);

            // Find people that need healing!
            List<CharacterStateInternal> patients = new List<CharacterStateInternal>(GetPatients(doctors));

            int foodCosts = 0;
            bool ranOutOfFood = false;

            foreach (CharacterStateInternal character in patients)
            {
                // Counts this character's missing HP, from CurrentHP up to Stats.Combat. For
                // example, with Medicine 3, food 10 and patients missing 2 and 4 HP, the first
                // gets 2, the second 1, and then the budget stops it: 3 HP for 3 food.
                for (int i = character.CurrentHP; i < character.Stats.Combat; i++)
                {
                    // Healing budget spent. The same flag also ends the outer loop, even though it
                    // is not about food.
                    if (totalHPHealed >= healingPoints)
                    {
                        ranOutOfFood = true;
                        break;
                    }

                    // Any cap of -1 or below skips the food check entirely, leaving the healing
                    // budget as the only limit.
                    if (maxFoodAvailable <= -1)
                    {
                        // -1 must mean "unlimited food"!
                        // Don't change ranOutOfFood or anything else!!
                    }
                    else if (foodCosts + 1 > maxFoodAvailable)
                    {
                        // The next HP would exceed the food cap. With a cap of 2, the third HP
                        // needs 3 > 2, so the loop stops.
                        ranOutOfFood = true;
                        break;
                    }

                    totalHPHealed++;
                    foodCosts++;
                }

                if (ranOutOfFood)
                    break;
            }

            // One food per HP, so the return value always equals totalHPHealed.
            return foodCosts;
        }

        public override void PerformTaskAtUpkeep()
        {
            int totalHPHealed;
            // Caps by the frozen reservation, not the current food. Upkeep therefore never spends
            // more than was reserved, though it may spend less if fewer HP are now missing.
            int foodConsumed = CalculateHealingParameters(this.GetInvolvedCharacters(),
                                                          this.FoodReservedForHealingSavedValue, out totalHPHealed);

            DebugUtils.AssertWarning(totalHPHealed > 0, "Should not have healed if there is no one to heal!");
            DebugUtils.LogInfo("Spent {0} food HEALING {1} HPs", foodConsumed, totalHPHealed);

            // Uses [max Food]
            GameManager.Instance.ModifyCurrentFood(-foodConsumed);

            // Same order as in the calculation, so the doctors are first to receive HP below.
            List<CharacterStateInternal> patients = new List<CharacterStateInternal>(GetPatients(this.GetInvolvedCharacters()));

            bool allHealed = false;

            // Round robin: each pass gives one HP to every hurt patient in order, until the budget
            // is spent or a pass finds nobody hurt. With 3 HP and patients missing 1 and 3, pass
            // one heals both (1 left) and pass two heals the second.
            while (totalHPHealed > 0 && !allHealed)
            {
                DebugUtils.AssertWarning(!allHealed, "'allHealed' should not be true when 'pointsToHeal > 0'!");

                allHealed = true;
                foreach (var character in patients)
                {
                    if (character.CurrentHP < character.Stats.Combat)
                    {
                        character.CurrentHP++;
                        allHealed = false;
                        totalHPHealed--;
                        if (totalHPHealed == 0)
                            break;
                    }
                }
            }

            // Clearing after the spending lets the next OnTaskEnabled pass its zero-reservation
            // assertion.
            this.ClearFoodReservedForHealingSavedValue();
            
            // Animate!
            TokenMapAnimation animation = new TokenMapAnimation("Panel/Heal_Token", _data.LinkedHotspot);
            MapAnimator.AddAnimationToQueue(animation);

            // Raise XP too for all involved characters!
            foreach (ICharacterState c in this.GetInvolvedCharacters())
            {
                // Every involved character gains XP, whether or not anyone was actually healed.
                c.GainXP(GameConfig.XPGainForMedic);
            }

            base.PerformTaskAtUpkeep();
        }

        public override ResourcesBag GetNeededResourcesForUI(List<GameManager.ReservedResourceInfo> reasons)
        {
            // A disabled task reports an empty bag, so nothing shows as reserved.
            ResourcesBag resco = new ResourcesBag();
            if (!this.IsTaskEnabled())
                return resco;

            int totalHPHealed;
            // Uses the reservation as the cap, so the UI figure matches what upkeep will spend.
            resco.Food = CalculateHealingParameters(this.GetInvolvedCharacters(),
                                                    this.FoodReservedForHealingSavedValue, out totalHPHealed);
            // The above is consumed FOOD value
            string text = string.Format("[b][FF0000]-{0}[-]$$food$$ currently removed for [i]Healing[/i] action this turn[/b]", resco.Food);
            reasons.Add(new GameManager.ReservedResourceInfo() { Reason = text });

            return resco;
        }

        public override bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            int maxFoodAvailable = GameManager.Instance.CurrentFoodDisplay + this.FoodReservedForHealingSavedValue;
            int foodConsumed = CalculateHealingParameters(newAssignees, maxFoodAvailable);
            // Needs at least one HP to heal and a cost within the cap. With a negative cap the
            // calculation ignores food, but a positive cost can never be ≤ a negative cap, so
            // enabling is refused.
            return (foodConsumed > 0) && (foodConsumed <= maxFoodAvailable);
        }

        protected override void OnTaskEnabled()
        {
            // Precondition: the reservation was cleared by upkeep or by OnTaskDisabled. It can use
            // the displayed food alone as the cap because nothing of this task is reserved yet.
            DebugUtils.Assert(FoodReservedForHealingSavedValue == 0,
                              "'FoodReservedForHealingSavedValue' should not be set at this point!");

            // Freeze how much HP total we CAN heal at turn beginning!
            FoodReservedForHealingSavedValue = CalculateHealingParameters(GetInvolvedCharacters(),
                                                                          GameManager.Instance.CurrentFoodDisplay);
            base.OnTaskEnabled();
        }

        protected override void OnTaskDisabled()
        {
            // Back to normal!
            FoodReservedForHealingSavedValue = 0;
            // Asks GameManager to refresh UI values, so the released food stops showing as
            // removed.
            GameManager.Instance.InvalidateUIValues();

            base.OnTaskDisabled();
        }

        public override void OnAssignPlaySound()
        {
            GameManager.Instance.PlayOneShotSound(SoundsConfig.MedicAudioClip());
            base.OnAssignPlaySound();
        }

        public override void OnCharactersAssignationChangeInSector()
        {
            // We need to remove the food reserved for healing action!
            // This user has changed their mind regarding heal (or healer left for good).

            // clear flag + disable existing action!
            this.ResetTaskActivation();

            // ResetTaskActivation runs before the base handler, dropping the reservation made for
            // the old team.
            base.OnCharactersAssignationChangeInSector();
        }

        public override int SortOrder { get { return 4; } }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            // Only secured sectors offer healing.
            return hotspot.State == HotspotState.Secured;
        }
    }
}
