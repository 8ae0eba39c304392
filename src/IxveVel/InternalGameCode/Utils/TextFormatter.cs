/*
 * Builds display text. Format fills numbered placeholders with argument text, translating
 * characters, monsters and untranslated text to their shown names. FormatMonstersBag sums up a
 * monster list as counted names.
 */
using System.Collections.Generic;
using System.Text;
using IxveVel.Public;

namespace IxveVel.InternalGameCode.Utils
{
    public static class TextFormatter
    {
        public static string Format(string text, object[] args)
        {
            // Null or empty text, or a null args array, comes back unchanged.
            if (string.IsNullOrEmpty(text) || args == null)
            {
                return text;
            }
            for (int i = 0; i < args.Length; i++)
            {
                // This is plain replacement, not string.Format: with "{0} hits {1}" and one
                // argument, {0} is filled and {1} stays as written.
                text = text.Replace("{" + i + "}", ArgumentToString(args[i]));
            }
            return text;
        }

        private static string ArgumentToString(object arg)
        {
            // A null argument becomes an empty string.
            if (arg == null) return string.Empty;
            if (arg is ICharacterState) return ((ICharacterState)arg).CharacterInfo.FullName.Translate();
            if (arg is IMonsterState) return ((IMonsterState)arg).MonsterLogic.DisplayName.Translate();
            if (arg is UntranslatedText) return ((UntranslatedText)arg).Translate();
            return arg.ToString();
        }

        public static string FormatMonstersBag(List<IMonsterState> monsters)
        {
            List<string> names = new List<string>();
            List<int> counts = new List<int>();
            foreach (IMonsterState monster in monsters)
            {
                string name = monster.MonsterLogic.DisplayName.Translate();
                // Groups by translated name in first-seen order: goblin, rat, goblin gives "2
                // Goblin, 1 Rat"; an empty list gives an empty string.
                int index = names.IndexOf(name);
                if (index < 0)
                {
                    names.Add(name);
                    counts.Add(1);
                }
                else
                {
                    counts[index]++;
                }
            }

            StringBuilder res = new StringBuilder();
            for (int i = 0; i < names.Count; i++)
            {
                if (res.Length > 0) res.Append(", ");
                res.AppendFormat("{0} {1}", counts[i], names[i]);
            }
            return res.ToString();
        }
    }
}
