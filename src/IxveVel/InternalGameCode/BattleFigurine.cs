/*
 * Wraps either a character or a monster for the battle screen. Each constructor copies, when the
 * figurine is built, the source's current HP as combat points, a translated name and an image; for
 * characters it also copies item images and summed armor. Exactly one of Character and Monster is
 * set, which IsMonster reports. Afterwards only TakeDamage changes combat points, and it never
 * writes back to the source state.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    // A character or a monster on the battle screen, with its combat points during the fight
    public class BattleFigurine
    {
        /// <summary>
        /// Starts at the source's CurrentHP and cannot drop below zero, because TakeDamage clamps.
        /// </summary>
        private int _combatPoints;

        public BattleFigurine(ICharacterState character)
        {
            Character = character;
            _combatPoints = character.CurrentHP;
            MaxCombatPoints = character.Stats.Combat;
            DisplayName = character.CharacterInfo.FullName.Translate();
            Texture = character.FaceTexture;

            // The cast needs the concrete internal state; any other ICharacterState implementation
            // throws here.
            CharacterStateInternal characterInternal = (CharacterStateInternal)character;
            IItemState combatItem = characterInternal.GetCombatItem();
            IItemState utilityItem = characterInternal.GetUtilityItem();
            ItemTexture1 = combatItem != null ? combatItem.ItemLogic.ItemImage : null;
            ItemTexture2 = utilityItem != null ? utilityItem.ItemLogic.ItemImage : null;
            // Armor is the sum of ArmorFactor over all equipped items, so it is zero with none;
            // monsters always keep zero.
            foreach (IItemState item in character.GetEquippedItems())
            {
                Armor += item.ItemLogic.ArmorFactor;
            }
        }

        public BattleFigurine(IMonsterState monster)
        {
            Monster = monster;
            _combatPoints = monster.CurrentHP;
            MaxCombatPoints = ((MonsterStateInternal)monster).MaxHP;
            DisplayName = monster.MonsterLogic.DisplayName.Translate();
            Texture = Resources.Load<Texture2D>(monster.MonsterLogic.NormalImagePath);
        }

        public ICharacterState Character { get; private set; }
        public IMonsterState Monster { get; private set; }

        public bool IsMonster { get { return Monster != null; } }
        public int CombatPoints { get { return _combatPoints; } }
        public int MaxCombatPoints { get; private set; }
        public int Armor { get; private set; }
        public bool Enabled { get { return _combatPoints > 0; } }

        public string DisplayName { get; private set; }
        public Texture Texture { get; private set; }
        public Texture ItemTexture1 { get; private set; }
        public Texture ItemTexture2 { get; private set; }

        public GameObject GameObject { get; set; }

        // returns the points actually removed
        public int TakeDamage(int damage)
        {
            // Clamps to what remains: 5 damage on 3 points removes 3 and returns 3, and negative
            // damage removes nothing.
            int taken = Mathf.Clamp(damage, 0, _combatPoints);
            _combatPoints -= taken;
            return taken;
        }
    }
}
