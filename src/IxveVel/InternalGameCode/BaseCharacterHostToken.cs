/*
 * Lays out the small character tokens that share a map hotspot in a row that spreads apart while
 * the pointer is over them or their sector, and closes up again after the pointer leaves. Each
 * token registers itself in a CharacterTokenGroup during SetupBase. The group holds the spread
 * amount and last exit time that all its tokens share. Only the token at index 0 advances the
 * spread amount each frame, and every token reads it in Update to place itself. Mouse enter and
 * exit pass highlighting on to the hotspot's linked sector or special building.
 */
using IxveVel.Public;
using UnityEngine;
using System.Collections.Generic;

namespace IxveVel.InternalGameCode
{
    /// <summary>
    /// SpreadAmount runs from 0, fully packed, to 1, fully spread, and is shared by every token of
    /// one hotspot.
    /// </summary>
    public class CharacterTokenGroup // Helper class for holding information about small character tokens in map mode
    {
        public List<BaseCharacterHostToken> Tokens = new List<BaseCharacterHostToken>();
        public float SpreadAmount;
        public float LastMouseExitTime;

        /// <summary>
        /// Adds up each token's own enter counter, so it stays above zero while the pointer is over
        /// any token in the group.
        /// </summary>
        public int MouseEnterCount
        {
            get
            {
                int res = 0;
                foreach (var token in Tokens)
                {
                    res += token.MouseEnterCount;
                }
                return res;
            }
        }
    }

    public class BaseCharacterHostToken : MonoBehaviour, IColliderMouseDownHit
    {
        /// <summary>
        /// Rates are in SpreadAmount units per second, so 12 opens a packed group in about 1/12 s
        /// and 8 closes it in 1/8 s.
        /// </summary>
        public const float CharactersSpreadSpeed = 12;
        public const float CharactersUnspreadSpeed = 8;

        public const float _distanceBetweenTokensMinimized = 2.5f;
        public const float _distanceBetweenTokensFullySpread = 4f;
        public const float TimeToWaitBeforeUnspread = 0.25f; // When your mouse leaves the token group 

        const float scale = 4f;

        public int MouseEnterCount;
        public bool IsOver;
        public CharacterTokenGroup _group;
        public bool HasBeenDestroyed;

        protected int _indexInGroup;
        int _baseSortingOrder;
        protected SpriteRenderer _renderer;

        public HotspotInternal MyHotspot
        {
            get
            {
                return GetComponentInParent<HotspotInternal>();
            }
        }

        /// <summary>
        /// Must run before the first Update. The index is applied only after the SpriteRenderer
        /// exists, because UpdateIndexInGroup writes its sorting order.
        /// </summary>
        protected void SetupBase(Sprite sprite, int baseSortingOrder, string sortingLayerName, CharacterTokenGroup group, int tmpIndexInGroup)
        {
            _group = group;
            _baseSortingOrder = baseSortingOrder;

            transform.localPosition = Vector3.zero;
            transform.localScale = new Vector3(scale, scale, 1);

            _renderer = gameObject.AddComponent<SpriteRenderer>();
            _renderer.sprite = sprite;
            _renderer.sortingLayerName = sortingLayerName;

            gameObject.AddComponent<CircleCollider2D>();

            UpdateIndexInGroup(tmpIndexInGroup);
            _group.Tokens.Add(this);
        }

        public virtual void UpdateIndexInGroup(int newIndex)
        {
            _indexInGroup = newIndex;
            // Each step down the group lowers the sorting order by 5, so the token at index 0
            // draws above the rest; with base 100, index 2 gets 90.
            _renderer.sortingOrder = _baseSortingOrder - 5 * _indexInGroup;
        }

        public bool FirstInGroup { get { return _indexInGroup == 0; } }
        public bool LastInGroup { get { return _indexInGroup == _group.Tokens.Count - 1; } }

        public virtual void Update()
        {
            UpdateSpreadAmountWhenFirstInGroup();

            if (_group != null)
            {
                // The gap follows SpreadAmount linearly and the row is centred on the hotspot.
                // With 3 tokens at SpreadAmount 0 the gap is 2.5 and the offsets are -2.5, 0 and
                // 2.5; at 1 they become -4, 0 and 4.
                float distanceBetweenTokens = _distanceBetweenTokensMinimized + (_distanceBetweenTokensFullySpread - _distanceBetweenTokensMinimized) * _group.SpreadAmount;
                float translationAmount = _indexInGroup * distanceBetweenTokens;
                float totalWidthNeeded = (_group.Tokens.Count - 1) * distanceBetweenTokens;
                translationAmount -= (totalWidthNeeded / 2f); // Center group of tokens around center of hotspot

                // Position is reset to the hotspot origin each frame, with a small depth step per
                // index, before translating; otherwise the translations would pile up frame after
                // frame.
                gameObject.transform.localPosition = new Vector3(0, 0, _indexInGroup * .001f);
                gameObject.transform.Translate(translationAmount, 0, 0);
            }
        }

        void UpdateSpreadAmountWhenFirstInGroup()
        {
            if (_indexInGroup == 0)
            {
                // Becomes true once more than 0.25 s have passed since the pointer last left any
                // token of the group. Until then the group keeps spreading, which covers the
                // pointer moving from one token to the next.
                bool tokenIsNotUnspread = (Time.time - _group.LastMouseExitTime) > TimeToWaitBeforeUnspread;
                bool hoveringOverSector = MyHotspot.LinkedSector.IsHighlighted;

                if (hoveringOverSector || !tokenIsNotUnspread)
                {
                    _group.SpreadAmount = Mathf.Min(_group.SpreadAmount + (CharactersSpreadSpeed * Time.deltaTime), 1);
                }
                else if (tokenIsNotUnspread)
                {
                    _group.SpreadAmount = Mathf.Max(_group.SpreadAmount - (CharactersUnspreadSpeed * Time.deltaTime), 0);
                }
            }
        }

        public virtual void ColliderMouseDown(ClickType clickType)
        { }

        public virtual void ColliderMouseHover()
        { }

        public virtual void ColliderMouseClick(ClickType clickType)
        { }

        /// <summary>
        /// Releasing over a token is handled as releasing over the linked sector, and that result
        /// is returned.
        /// </summary>
        public virtual bool ColliderMouseUp(ClickType clickType)
        {
            return MyHotspot.LinkedSector.ColliderMouseUp(clickType);
        }

        public virtual void ColliderMouseEnter()
        {
            MouseEnterCount++;
            IsOver = true;
            if (!HasBeenDestroyed)
            {
                if (MyHotspot.IsLinkedToSector) MyHotspot.LinkedSector.IsHighlighted = true;
                else MyHotspot.LinkedSpecialBuilding.Highlight(true);
            }
        }

        public virtual void ColliderMouseExit()
        {
            MouseEnterCount--;
            _group.LastMouseExitTime = Time.time;
            IsOver = false;
            if (!HasBeenDestroyed)
            {
                if (MyHotspot.IsLinkedToSector) MyHotspot.LinkedSector.IsHighlighted = false;
                else MyHotspot.LinkedSpecialBuilding.Highlight(false);
            }
        }

        /// <summary>
        /// Flags the token so that a later exit leaves the hotspot highlight alone, and drops it
        /// from the group; the remaining tokens are not renumbered here.
        /// </summary>
        public void OnDestroy()
        {
            HasBeenDestroyed = true;
            _group.Tokens.Remove(this);
        }
    }
}
