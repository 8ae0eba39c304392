/*
 * Holds the figures of one battle and runs its rounds. The constructor wraps each ally and enemy
 * in a BattleFigurine, records both sides' starting totals and picks a blocker.
 * PerformBattleTurnStart rolls the allies' strike and, unless the battle is over, starts the
 * EnemiesTurn coroutine on the GameManager, which clears IsWaiting when it finishes. Items act
 * between rounds through MakeEnemySkipTurn and DamageHP, and UpdateHPs copies the figures' points
 * back onto the characters and monsters.
 */
using System.Collections;
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    // A round: the allies strike, then after a pause the enemies strike back at the blocker. Strikes are rolled from the
    // striking side's total points; the blocker's armor lessens a blow, what he can't take goes on to the other allies
    public class OngoingBattleState : IOngoingBattleState
    {
        private const float EnemiesTurnDelay = 1.0f;

        private BattleStateInternal _internalState;
        /// <summary>
        /// Sorted strongest first by CombatPoints (f2 is compared to f1); damage that spills past
        /// the blocker reaches allies in this order.
        /// </summary>
        private List<BattleFigurine> _sortedAllies = new List<BattleFigurine>();
        /// <summary>
        /// Kept in the order given by GetMonstersSortedByPower; without splash damage, enemies
        /// absorb blows in this order.
        /// </summary>
        private List<BattleFigurine> _sortedEnemies = new List<BattleFigurine>();
        private bool _disableItems;
        private bool _enemiesSkipTurn;
        private int _alliesMinDamage;
        private int _alliesMaxDamage;
        private int _enemiesMinDamage;
        private int _enemiesMaxDamage;

        public OngoingBattleState(BattleStateInternal internalState)
        {
            _internalState = internalState;

            foreach (ICharacterState ally in internalState.Allies)
            {
                _sortedAllies.Add(new BattleFigurine(ally));
            }
            _sortedAllies.Sort((f1, f2) => f2.CombatPoints.CompareTo(f1.CombatPoints));

            foreach (IMonsterState enemy in internalState.Enemies.GetMonstersSortedByPower())
            {
                _sortedEnemies.Add(new BattleFigurine(enemy));
            }

            AlliesPointAtStartOfFight = GetTotalAlliesPoints();
            EnemiesPointAtStartOfFight = GetTotalEnemyPoints();
            BattleTurn = 1;

            CheckIfBlockingCharacterCanDie();
            UpdateDamageMinMaxValues();
        }

        public BattleStateInternal InternalState { get { return _internalState; } }
        public List<BattleFigurine> SortedAllies { get { return _sortedAllies; } }
        public List<BattleFigurine> SortedEnemies { get { return _sortedEnemies; } }

        public BattleFigurine SelectedBlocker { get; set; }
        public bool IsWaiting { get; set; }
        public int BattleTurn { get; private set; }
        public string ItemUseMessage { get; private set; }

        public int AlliesPointAtStartOfFight { get; private set; }
        public int EnemiesPointAtStartOfFight { get; private set; }

        public bool CanUseItems { get { return !_disableItems; } }
        public bool DisableItems { set { _disableItems = value; } }

        public int GetTotalAlliesPoints()
        {
            return GetTotalPoints(_sortedAllies);
        }

        public int GetTotalEnemyPoints()
        {
            return GetTotalPoints(_sortedEnemies);
        }

        private static int GetTotalPoints(List<BattleFigurine> figurines)
        {
            int total = 0;
            foreach (BattleFigurine figurine in figurines)
            {
                total += figurine.CombatPoints;
            }
            return total;
        }

        public bool HasEnded()
        {
            return GetTotalEnemyPoints() <= 0 || GetTotalAlliesPoints() <= 0;
        }

        public void UpdateDamageMinMaxValues()
        {
            GetDamageRange(GetTotalAlliesPoints(), out _alliesMinDamage, out _alliesMaxDamage);
            GetDamageRange(GetTotalEnemyPoints(), out _enemiesMinDamage, out _enemiesMaxDamage);
        }

        /// <summary>
        /// Both bounds round up, and max is raised to min if needed, so Rnd.Between never gets a
        /// reversed range. With factors of 0.2 and 0.5 and 23 points, min is ceil(4.6) = 5 and max
        /// is ceil(11.5) = 12.
        /// </summary>
        private static void GetDamageRange(int points, out int min, out int max)
        {
            min = Mathf.CeilToInt(points * GameConfig.DamageRollFactorForMinValue);
            max = Mathf.Max(min, Mathf.CeilToInt(points * GameConfig.DamageRollFactorForMaxValue));
        }

        // a knocked-out blocker takes no more blows: the strongest ally standing takes over
        public void CheckIfBlockingCharacterCanDie()
        {
            // An enabled blocker is kept. Otherwise the enabled ally with the most points takes
            // over, with the first in the sorted list winning a tie, or null when no ally is
            // enabled.
            if (SelectedBlocker != null && SelectedBlocker.Enabled)
            {
                return;
            }

            BattleFigurine strongest = null;
            foreach (BattleFigurine ally in _sortedAllies)
            {
                if (ally.Enabled && (strongest == null || ally.CombatPoints > strongest.CombatPoints))
                {
                    strongest = ally;
                }
            }
            SelectedBlocker = strongest;
        }

        public void PerformBattleTurnStart()
        {
            ItemUseMessage = null;
            // Ranges are refreshed before rolling because items used since the last round may have
            // changed the totals.
            UpdateDamageMinMaxValues();

            int damage = Rnd.Between(_alliesMinDamage, _alliesMaxDamage);
            DamageEnemies(damage);
            DebugUtils.GameplayInfo("Battle turn {0}: allies deal {1} damage, enemies have {2} points left", BattleTurn, damage, GetTotalEnemyPoints());

            UpdateDamageMinMaxValues();
            // If this strike ended the battle, the enemies get no turn and IsWaiting is cleared
            // right away.
            if (HasEnded())
            {
                IsWaiting = false;
                return;
            }

            // This class is not a MonoBehaviour, so the GameManager hosts the coroutine.
            GameManager.Instance.StartCoroutine(EnemiesTurn());
        }

        private IEnumerator EnemiesTurn()
        {
            yield return new WaitForSeconds(EnemiesTurnDelay);

            // A skip set by an item is consumed here, so it cancels exactly one enemy turn.
            if (_enemiesSkipTurn)
            {
                _enemiesSkipTurn = false;
                DebugUtils.GameplayInfo("Battle turn {0}: enemies skip their turn", BattleTurn);
            }
            else
            {
                PerformEnemiesAttack();
            }

            // The round closes in this order: turn counter advanced, items allowed again, ranges
            // and blocker refreshed for the new totals, then IsWaiting cleared and the GameManager
            // told the coroutine is done.
            BattleTurn++;
            _disableItems = false;
            UpdateDamageMinMaxValues();
            CheckIfBlockingCharacterCanDie();
            IsWaiting = false;

            GameManager.Instance.CoroutineEnd();
        }

        private void PerformEnemiesAttack()
        {
            CheckIfBlockingCharacterCanDie();
            if (SelectedBlocker == null)
            {
                return;
            }

            int damage = Rnd.Between(_enemiesMinDamage, _enemiesMaxDamage);
            // Armor is subtracted from the roll, never going below zero. Whatever the blocker's
            // TakeDamage reports is removed, and the rest goes to the allies strongest first; the
            // blocker is in that loop too. With a roll of 12 and armor 3, 9 points reach the
            // blocker; if he absorbs 5, the other 4 move down the list.
            int remaining = Mathf.Max(0, damage - SelectedBlocker.Armor);
            remaining -= SelectedBlocker.TakeDamage(remaining);
            foreach (BattleFigurine ally in _sortedAllies)
            {
                remaining -= ally.TakeDamage(remaining);
            }
            DebugUtils.GameplayInfo("Battle turn {0}: enemies deal {1} damage on {2}, allies have {3} points left", BattleTurn, damage, SelectedBlocker.DisplayName, GetTotalAlliesPoints());
        }

        private void DamageEnemies(int damage)
        {
            // Without splash, the whole roll goes to the enemies in list order, each taking what
            // it reports and passing on the rest.
            if (!GameConfig.SplashDamageOnEnemies)
            {
                foreach (BattleFigurine enemy in _sortedEnemies)
                {
                    damage -= enemy.TakeDamage(damage);
                }
                return;
            }

            // Splash: one point at a time on every enemy still standing, until all is dealt
            bool damageApplied = true;
            // The loop stops when the damage is used up or a pass lands nothing, so it ends once
            // every enemy is down. With 5 damage on 3 standing enemies, each gets 1 on the first
            // pass and the first two get 1 more on the second.
            while (damage > 0 && damageApplied)
            {
                damageApplied = false;
                foreach (BattleFigurine enemy in _sortedEnemies)
                {
                    if (damage > 0 && enemy.TakeDamage(1) > 0)
                    {
                        damage--;
                        damageApplied = true;
                    }
                }
            }
        }

        public void MakeEnemySkipTurn()
        {
            // The flag is read and reset by the next EnemiesTurn.
            _enemiesSkipTurn = true;
            ItemUseMessage = Text.Get("BattleEnemiesSkipTurn").Translate();
        }

        public void DamageHP(int percent)
        {
            foreach (BattleFigurine enemy in _sortedEnemies)
            {
                // Each enemy loses the given percent of its current points, rounded up and at
                // least one: 25% of 7 is 2, and 10% of 2 is still 1.
                enemy.TakeDamage(Mathf.Max(1, Mathf.CeilToInt(enemy.CombatPoints * percent / 100f)));
            }
            ItemUseMessage = Text.Get("BattleItemDamageMessage", percent).Translate();
            DebugUtils.GameplayInfo("Battle item deals {0}% damage, enemies have {1} points left", percent, GetTotalEnemyPoints());
        }

        public void UpdateHPs()
        {
            // Points are written back onto the internal character and monster states, so the casts
            // need those classes. Enemies at zero or below are removed through Kill.
            foreach (BattleFigurine ally in _sortedAllies)
            {
                ((CharacterStateInternal)ally.Character).CurrentHP = ally.CombatPoints;
            }

            foreach (BattleFigurine enemy in _sortedEnemies)
            {
                ((MonsterStateInternal)enemy.Monster).CurrentHP = enemy.CombatPoints;
                if (enemy.CombatPoints <= 0)
                {
                    _internalState.Enemies.Kill(enemy.Monster);
                }
            }
        }
    }
}
