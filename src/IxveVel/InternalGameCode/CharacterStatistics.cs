/*
 * Works out a character's effective stats from its raw stats plus the primary-stat modifiers of
 * its equipped items, and applies capped writes to the raw values. Reads go through GetStat, so
 * the named properties and CharacterStateInternal's HP limits see item bonuses. SetStat and
 * AddToStat change only the underlying float stats.
 */
using System;
using IxveVel.Public;
using IxveVel.InternalGameCode.Utils;
using IxveVel.InternalGameCode.Serialization;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class CharacterStatistics : ICharacterStatistics
    {
        public CharacterRoundedIntStats RawStats { get; private set; }

        public CharacterStateInternal LinkedCharacter { get; private set; }

        public CharacterStatistics(CharacterRoundedIntStats rawStats, CharacterStateInternal character)
        {
            RawStats = rawStats;
            LinkedCharacter = character;
        }

        public int Leadership { get { return GetStat(Stat.Leadership); } }
        public int Combat { get { return GetStat(Stat.Combat); } }
        public int Mechanics { get { return GetStat(Stat.Mechanics); } }
        public int Medicine { get { return GetStat(Stat.Medicine); } }

        public int GetStat(Stat statType)
        {
            // Combat always takes item bonuses, but any other stat takes them only when its raw
            // value is above zero: a character with Mechanics 0 and a +2 Mechanics item still
            // reads 0.
            int stat = RawStats.GetStat(statType);

            //We go trough the equipped items to find any that changes the stat we're looking for
            if (statType == Stat.Combat || stat > 0)
            {

                foreach (var item in LinkedCharacter.GetEquippedItems())
                {
                    if (item.ItemLogic.PrimaryStatModified == statType)
                    {
                        stat += item.ItemLogic.PrimaryStatModifier;
                    }
                }

            }
            return stat;
        }

        /// <summary>
        /// Compares the raw value with the given calculated one. With raw 5, a calculated 7 gives
        /// Green and a calculated 3 gives Red.
        /// </summary>
        public StatColor GetStatColor(Stat statType, int calculatedStat)
        {
            int value = RawStats.GetStat(statType);
            if (value > calculatedStat)
            {
                return StatColor.Red;
            }
            else if (value < calculatedStat)
            {
                return StatColor.Green;
            }
            return StatColor.Normal;
        }

        public void SetStat(Stat stat, int value)
        {
            DebugUtils.Assert(value >= 0, "Cannot set stat below 0!");
            // Values above GameConfig.MaximumCharacterStatValue are cut down to it.
            value = Mathf.Min(value, GameConfig.MaximumCharacterStatValue);
            RawStats.FloatStats.SetStatFloat(stat, value);
        }

        /// <summary>
        /// An amount of zero is ignored, and only the upper bound is applied. If the capped sum
        /// equals the current value, meaning the stat is already at the cap, the gain is logged
        /// instead of written.
        /// </summary>
        public void AddToStat(Stat stat, int amount)
        {
            if (amount == 0)
            {
                return;
            }
            var currStat = RawStats.FloatStats.GetStatFloat(stat);
            float newStat = Mathf.Min(currStat + amount, GameConfig.MaximumCharacterStatValue);
            if (currStat != newStat)
            {
                RawStats.FloatStats.SetStatFloat(stat, newStat);
            }
            else
            {
                DebugUtils.GameplayInfo("XP Gain: '{0}' CAPPED at {1} for {2}", StringUtils.GetStatDisplayToken(stat).Translate().ToUpper(), newStat, LinkedCharacter.CharacterInfo.FullName.Translate());
            }
        }
    }
}
