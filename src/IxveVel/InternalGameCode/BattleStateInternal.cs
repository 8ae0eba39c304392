/*
 * Holds one battle's enemies, allies, location and type, and decides whether the fight actually
 * starts. DoesBattleTrigger can first let the location's walls absorb a defense assault, lowering
 * the sector's HP as a side effect, so each call with fortifications wears them down again.
 * UpdateDefenders reloads the allies from FloorManager, and Train grants combat XP to the living
 * ones.
 */
using System.Collections.Generic;
using System.Linq;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class BattleStateInternal : IBattleState
    {
        private MonstersBag _enemies;
        private List<ICharacterState> _allies;
        private IHotspotState _battleLocation;
        private IHotspotState _enemiesOriginRoom;
        private BattleType _battleType;

        public BattleStateInternal(MonstersBag enemies, IEnumerable<ICharacterState> allies, IHotspotState battleLocation,
            IHotspotState enemiesOriginRoom, BattleType battleType)
        {
            _enemies = enemies;
            // Copied so that later changes to the caller's collection don't reach this battle.
            _allies = new List<ICharacterState>(allies);
            _battleLocation = battleLocation;
            _enemiesOriginRoom = enemiesOriginRoom;
            _battleType = battleType;
            FinalOutcome = BattleOutcome.Unknown;
        }

        public MonstersBag Enemies { get { return _enemies; } }
        public IList<ICharacterState> Allies { get { return _allies; } }
        public IHotspotState BattleLocation { get { return _battleLocation; } }
        public IHotspotState EnemiesOriginRoom { get { return _enemiesOriginRoom; } }
        public BattleType BattleType { get { return _battleType; } }
        public BattleOutcome FinalOutcome { get; set; }

        // With considerFortifications, the walls take a defense battle's assault first: they lose the enemies' strength,
        // and only a breach starts the fight
        public bool DoesBattleTrigger(bool considerFortifications)
        {
            if (_enemies.IsEmpty || _enemies.GetTotalStrengthForAllBattleTypes() <= 0)
            {
                return false;
            }

            // Attacks start whenever enemies have strength; the checks below apply to every other
            // type.
            if (_battleType == BattleType.Attack)
            {
                return true;
            }

            if (!_enemies.GetMovingMonsters().Any())
            {
                return false;
            }

            int walls = _battleLocation.CurrentSectorHP;
            // With fortifications ignored or walls already at zero, the fight starts at once.
            if (!considerFortifications || walls <= 0)
            {
                return true;
            }

            int strength = _enemies.GetTotalStrengthForAllBattleTypes();
            // Example: walls 5 against strength 8 leaves 0 and starts the fight; strength 3 leaves
            // 2 and no fight; strength 5 leaves 0 but no fight, since only strength above the
            // walls breaches.
            _battleLocation.CurrentSectorHP = Mathf.Max(0, walls - strength);
            DebugUtils.GameplayInfo("Enemies strike the walls: {0} -> {1}", walls, _battleLocation.CurrentSectorHP);

            // With this setting, any hit on standing walls stops the fight, even a breach.
            if (GameConfig.IsThereAGracePeriodWhenSectorsHave1PtFortification)
            {
                return false;
            }
            return strength > walls;
        }

        // earlier battles of the turn may have changed the defenders
        public void UpdateDefenders()
        {
            _allies = FloorManager.GetPeopleDefendingOrAttackingSector(_battleLocation);
        }

        public void Train()
        {
            foreach (ICharacterState ally in _allies)
            {
                // Dead allies are skipped; every other ally gains the same fixed XP.
                if (ally.Health != CharacterHealth.Dead)
                {
                    ally.GainXP(GameConfig.XPGainForCombat);
                }
            }
        }
    }
}
