/*
 * Runs a militia action against an enemy sector. It costs 20 leadership per assigned character
 * while any enemy has more than 1 HP. It deals damage of half the combined Leadership, rounded up,
 * taken one HP at a time from the enemies in list order without dropping any below 1. Enabling
 * requires the enemy state and enough displayed leadership. While nobody is assigned yet, an
 * enabled attack task at the hotspot also requires the new assignees to be exactly the attack's
 * team. Upkeep also grants XP and queues an animation.
 */
using System;
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;
using Random = UnityEngine.Random;

namespace IxveVel.InternalGameCode
{
    public class MilitiaMapTask : BaseMapTask
    {

        public override Sprite TaskSprite { get { return Resources.Load<Sprite>("UI/TaskIcons/MilitiaTaskIcon"); } }

        public override UntranslatedText GeneralTooltip
        {
            get { return Text.Get("MapTaskMilitiaGenericTooltip"); }
        }

        public override UntranslatedText Tooltip(List<ICharacterState> newAssignees)
        {
            // Outside enemy sectors the task has nothing to do, so it gets its own message.
            if (_data.LinkedHotspot.State != HotspotState.Enemy)
            {
                return Text.Get("MapTaskMilitia030");
            }

            int militiaLeaderShipPointsNeeded = GetLeadershipNeeded(newAssignees.Count);
            // A cost of 0 means no enemy has more than 1 HP left to take.
            if (militiaLeaderShipPointsNeeded == 0)
            {
                return Text.Get("MapTaskMilitia020");
            }
            
            int minMilitiaStrength, maxMilitiaStrength;
            GetMilitiaStrength(newAssignees, out minMilitiaStrength, out maxMilitiaStrength);
            // Shows the upper strength and the leadership cost for the prospective team.
            return Text.Get("MapTaskMilitia010", maxMilitiaStrength, GetLeadershipNeeded(newAssignees.Count));
        }

        /// <summary>
        /// Both bounds use the same formula, so they are equal. For example, Leadership 7 gives
        /// ceil(3.5) = 4 for each.
        /// </summary>
        private void GetMilitiaStrength(List<ICharacterState> assignedPeople, out int minStr, out int maxStr)
        {
            int ldr = StatUtils.GetCombinedStat(Stat.Leadership, assignedPeople);
            minStr = Mathf.CeilToInt(ldr * .5f);
            maxStr = Mathf.CeilToInt(ldr * .5f);
            maxStr = Mathf.Max(minStr, maxStr);
        }

        public override void PerformTaskAtUpkeep()
        {
            // Returns before spending anything, and also skips the base upkeep call.
            if (_data.LinkedHotspot.State != HotspotState.Enemy)
            {
                return;
            }

            // Leadership is deducted before the damage, priced on the current enemies. The cost is
            // 0 if all of them are already at 1 HP.
            GameManager.Instance.ModifyCurrentLeadership(-GetLeadershipNeeded(GetInvolvedCharacters().Count));

            int minDmg, maxDmg;
            GetMilitiaStrength(GetInvolvedCharacters(), out minDmg, out maxDmg);
            int damage = Rnd.Between(minDmg, maxDmg);

            // Damage all init=1 monsters, then all init=2, and so on, until all is lost
            bool allDamageApplied = true;
            // Passes over the enemies, one HP from each above 1 HP, until the damage is spent or a
            // pass finds none. With damage 4 and enemies at 3 and 2 HP: pass one leaves 2 and 1 (2
            // left), pass two leaves 1 (1 left), pass three finds none, and the last point is
            // lost.
            while (allDamageApplied && damage > 0)
            {
                allDamageApplied = false;
                foreach (IMonsterState m in _data.LinkedHotspot.EnemiesInSector.GetUnrolledEnemyList())
                {
                    if (m.CurrentHP > 1)
                    {
                        allDamageApplied = true;
                        ((MonsterStateInternal)m).CurrentHP = Mathf.Max(1, m.CurrentHP - 1);
                        damage--;

                        if (damage == 0)
                            break;
                    }
                }
            }

            // Raise XP too!
            foreach (ICharacterState c in this.GetInvolvedCharacters())
            {
                c.GainXP(GameConfig.XPGainForMilitia);
            }

            SpecialMapAnimation animation = new SpecialMapAnimation("Anim/AnimSpecialAction/Militia/Militia",
                                                                     0, 2,
                                                                     this._data.LinkedHotspot.HotspotComponent.transform,
                                                                     SoundsConfig.MilitiaAudioClip());
            // The animation is queued against this hotspot, together with the militia sound clip.
            MapAnimator.AddAnimationToQueue(this._data.LinkedHotspot, animation);

            base.PerformTaskAtUpkeep();
        }

        /// <summary>
        /// Costs 20 per person if any enemy has more than 1 HP, otherwise 0. For example, 3 people
        /// cost 60, and an empty team costs 0.
        /// </summary>
        private int GetLeadershipNeeded(int numberOfPeople)
        {
            bool hasSpawn = false;
            foreach (IMonsterState m in _data.LinkedHotspot.EnemiesInSector.GetUnrolledEnemyList())
            {
                if (m.CurrentHP > 1)
                {
                    hasSpawn = true;
                    break;
                }
            }
            if (hasSpawn)
                return 20 * numberOfPeople;
            else
                return 0;
        }

        public override ResourcesBag GetNeededResourcesForUI(List<GameManager.ReservedResourceInfo> reasons)
        {
            ResourcesBag resco = new ResourcesBag();

            if (!this.IsTaskEnabled())
                return resco;

            // Recomputed from the current enemies on each call, rather than frozen when the task
            // is enabled.
            resco.Leadership = GetLeadershipNeeded(GetInvolvedCharacters().Count);

            string text = string.Format("[b][FF0000]-{0}[-]$$lead$$ currently removed for [i]Militia[/i] action this turn[/b]", resco.Leadership);
            // Tagged as Leadership, so the UI can attach the reason to that resource.
            reasons.Add(new GameManager.ReservedResourceInfo()
            {
                ResType = ResourceType.Leadership,
                Reason = text
            });

            return resco;
        }

        /// <summary>
        /// Compares as multisets: order is ignored and duplicates must match in count. [A,B] vs
        /// [B,A] gives true, and [A,A] vs [A] gives false.
        /// </summary>
        public static bool AreTwoPeopleListsTheSame(List<ICharacterState> list1, List<ICharacterState> list2)
        {
            List<ICharacterState> copyOfList1 = new List<ICharacterState>(list1.Count);
            copyOfList1.AddRange(list1);

            foreach (ICharacterState character in list2)
            {
                // Removing from a copy, rather than testing Contains, matches each occurrence only
                // once and leaves list1 untouched.
                if (!copyOfList1.Remove(character))
                {
                    // found char that was NOT in [list1]!
                    return false;
                }
            }

            if (copyOfList1.Count > 0)
            {
                // List1 had members that were NOT in list2!
                return false;
            }

            return true;
        }

        public override bool CanEnableTask(List<ICharacterState> newAssignees)
        {
            if (_data.LinkedHotspot.State != HotspotState.Enemy)
            {
                return false;
            }

            // With nobody assigned yet, militia may only join an enabled attack task with exactly
            // the attack's team. Otherwise the code falls through to the cost check.
            if (GetInvolvedCharacters().Count == 0)
            {
                AttackMapTask attackTask = _data.LinkedHotspot.GetEnabledTaskBeingPerformed<AttackMapTask>();
                if (attackTask != null && !AreTwoPeopleListsTheSame(attackTask.GetInvolvedCharacters(), newAssignees))
                {
                    return false;
                }
            }
            else if (_data.ActivatedForTheTurn && AreTwoPeopleListsTheSame(GetInvolvedCharacters(), newAssignees))
            {
                // Already activated this turn with the same team, it stays enabled without
                // rechecking leadership.
                return true;
            }

            int leadershipCost = GetLeadershipNeeded(newAssignees.Count);
            // A zero cost, meaning no enemy above 1 HP, also refuses enabling.
            return leadershipCost > 0 && GameManager.Instance.CurrentLeadershipDisplay >= leadershipCost;
        }

        public override void OnAssignPlaySound()
        {
            GameManager.Instance.PlayOneShotSound(SoundsConfig.MilitiaAudioClip());
            base.OnAssignPlaySound();
        }

        public override int SortOrder { get { return 9; } }

        public override bool CanBeDisplayedInSector(HotspotInternal hotspot)
        {
            // Shown in every sector. CanEnableTask and upkeep still require the enemy state.
            return true;
        }

    }
}
