/*
 * Derives the current character selection from a list of registered token groups, reached through
 * a static instance set in Awake. Selection is not stored here: it is the IsSelected flag on each
 * live CharacterToken. Queries walk every group's tokens, keep undestroyed character tokens, then
 * selected ones, then distinct non-null characters. The HUD methods combine one stat over that
 * selection into text.
 */
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class CharacterTokenSelector : MonoBehaviour
    {
        /// <summary>
        /// Set by the most recent Awake and null until one runs, so Instance is only usable after
        /// scene setup.
        /// </summary>
        private static CharacterTokenSelector _instance;

        private readonly List<CharacterTokenGroup> _groups = new List<CharacterTokenGroup>();

        public static CharacterTokenSelector Instance
        {
            get { return _instance; }
        }

        public bool IsDraggingCharacters { get; set; }

        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Duplicate registrations are ignored, so each group is walked once per query.
        /// </summary>
        public void RegisterGroup(CharacterTokenGroup group)
        {
            if (!_groups.Contains(group))
            {
                _groups.Add(group);
            }
        }

        /// <summary>
        /// Lazy walk over every group. It skips tokens that are not CharacterToken, such as
        /// EnemyToken, and tokens that have been destroyed.
        /// </summary>
        private IEnumerable<CharacterToken> GetAllCharacterTokens()
        {
            foreach (CharacterTokenGroup group in _groups)
            {
                foreach (BaseCharacterHostToken token in group.Tokens)
                {
                    CharacterToken characterToken = token as CharacterToken;
                    if (characterToken != null && !characterToken.HasBeenDestroyed)
                    {
                        yield return characterToken;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a finished list, so callers can change IsSelected while looping over it, as
        /// ClearSelection does.
        /// </summary>
        public IEnumerable<CharacterToken> GetSelectedCharactersTokens()
        {
            List<CharacterToken> tokens = new List<CharacterToken>();
            foreach (CharacterToken token in GetAllCharacterTokens())
            {
                if (token.IsSelected)
                {
                    tokens.Add(token);
                }
            }
            return tokens;
        }

        /// <summary>
        /// Several tokens may host the same character. Contains keeps each character once, at the
        /// cost of a linear scan per token.
        /// </summary>
        public IEnumerable<CharacterStateInternal> GetSelectedCharacters()
        {
            List<CharacterStateInternal> characters = new List<CharacterStateInternal>();
            foreach (CharacterToken token in GetSelectedCharactersTokens())
            {
                if (token.Character != null && !characters.Contains(token.Character))
                {
                    characters.Add(token.Character);
                }
            }
            return characters;
        }

        public IEnumerable<ICharacterState> GetSelectedICharacters()
        {
            foreach (CharacterStateInternal character in GetSelectedCharacters())
            {
                yield return character;
            }
        }

        public void SelectCharacter(ICharacterState character)
        {
            // Copies the lazy walk into a list first, so the groups' token lists are fully read
            // before any flag changes. This adds to the selection without clearing it and selects
            // every token of the character.
            foreach (CharacterToken token in new List<CharacterToken>(GetAllCharacterTokens()))
            {
                if (token.Character == character)
                {
                    token.IsSelected = true;
                }
            }
        }

        public void ClearSelection()
        {
            foreach (CharacterToken token in GetSelectedCharactersTokens())
            {
                token.IsSelected = false;
            }
        }

        #region HUD texts
        /// <summary>
        /// An empty selection gives an empty string, so the HUD shows nothing instead of a combined
        /// value.
        /// </summary>
        private string GetHUDCharacterSelectionText(Stat stat)
        {
            List<ICharacterState> selected = new List<ICharacterState>(GetSelectedICharacters());
            if (selected.Count == 0)
            {
                return string.Empty;
            }
            return StatUtils.GetCombinedStat(stat, selected).ToString();
        }

        public string GetHUDCharacterSelectionCombatText()
        {
            return GetHUDCharacterSelectionText(Stat.Combat);
        }

        public string GetHUDCharacterSelectionLeadershipText()
        {
            return GetHUDCharacterSelectionText(Stat.Leadership);
        }

        public string GetHUDCharacterSelectionMechanicText()
        {
            return GetHUDCharacterSelectionText(Stat.Mechanics);
        }

        public string GetHUDCharacterSelectionAcademicText()
        {
            return GetHUDCharacterSelectionText(Stat.Medicine);
        }
        #endregion
    }
}
