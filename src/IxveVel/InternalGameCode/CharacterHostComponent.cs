using System.Collections.Generic;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    /// <summary>
    /// Base for objects that host characters. It owns child token GameObjects and rebuilds them
    /// from GameManager's host lists.
    /// </summary>
    public abstract class CharacterHostComponent : MonoBehaviour, ICharacterHostComponent
    {
        protected bool _hasBeenDestroyed = false;

        public abstract SectorInternal GetLinkedSector { get; }
        
        protected SpriteRenderer SpriteRenderer
        {
            // Fetched on every access; nothing is cached.
            get { return gameObject.GetComponent<SpriteRenderer>(); }
        }

        public virtual void Setup()
        {
            // Setup must run before UpdateCharacterTokens, because every token is handed this
            // group.
            _tokenGroup = new CharacterTokenGroup();
            CharacterTokenSelector.Instance.RegisterGroup(_tokenGroup);
        }

        /// <summary>
        /// Returns the characters that are inside this hostcomponent
        /// </summary>
        /// <returns></returns>
        public List<ICharacterState> GetCharactersInsideHost()
        {
            // clone list to allow editing without affecting GameManager lists
            return new List<ICharacterState>(GameManager.Instance.GetCharactersForHost(this));
        }

        List<BaseCharacterHostToken> _characterTokens = new List<BaseCharacterHostToken>();
        
        protected abstract bool IsMainSectorHotspot { get; }

        CharacterTokenGroup _tokenGroup = null;

        /// <summary>
        /// Sorts the character tokens. (handles the ordering, so it doesn't have to be done after every drag)
        /// </summary>
        public void SortCharacterTokens()
        {
            // The comparator treats every non-EnemyToken as a CharacterToken. Enemies come last;
            // SuperBreachMonster comes first among them, then ascending MaxHP. Character tokens go
            // by task SortOrder, with tokens without a task last, then by translated name.
            _characterTokens.Sort((ct1, ct2) =>
            {
                // 1. All enemy tokens are placed after the normal tokens
                // 2. SuperBreachMonster tokens are first in the enemy group
                // 3. Other enemy tokens are sorted by max HP
                // 4. Normal tokens are sorted by task sortorder, when equal their name is used (alphabetical)
                EnemyToken etA = ct1 as EnemyToken;
                EnemyToken etB = ct2 as EnemyToken;
                
                if (etA != null && etB != null)
                {
                    if (etA.Enemy.MonsterLogic is SuperBreachMonster && !(etB.Enemy.MonsterLogic is SuperBreachMonster))
                        return -1;
                    if (etB.Enemy.MonsterLogic is SuperBreachMonster && !(etA.Enemy.MonsterLogic is SuperBreachMonster))
                        return 1;
                    return etA.Enemy.MaxHP.CompareTo(etB.Enemy.MaxHP);
                }
                else
                {
                    if (etA != null)
                        return 1;
                    if (etB != null)
                        return -1;
                }

                CharacterToken ctA = ct1 as CharacterToken;
                CharacterToken ctB = ct2 as CharacterToken;

                if (ctA.Task == null)
                    return ctB.Task == null ? 0 : 1;
                if (ctB.Task == null)
                    return -1;

                // sorting via task sortorder 
                int res = ctA.Task.SortOrder.CompareTo(ctB.Task.SortOrder);
                if (res != 0)
                {
                    return res;
                }

                // fallback: sorting via name
                return ctA.Character.CharacterInfo.FullName.Translate().CompareTo(ctB.Character.CharacterInfo.FullName.Translate());

            });
            // The indices passed to Setup follow creation order. They are rewritten here so they
            // match the sorted order.
            int i = 0;
            foreach (BaseCharacterHostToken ct in _characterTokens)
            {
                ct.UpdateIndexInGroup(i++);
            }
        }

        /// <summary>
        /// Updates the character tokens for people inside the host and possibly the enemy tokens for main hotspots.
        /// </summary>
        public void UpdateCharacterTokens()
        {
            // remove current
            foreach (BaseCharacterHostToken ct in _characterTokens)
            {
                // DestroyImmediate removes the old tokens at once, so they never coexist with the
                // rebuilt set. Plain Destroy would defer removal to the end of the frame.
                DestroyImmediate(ct.gameObject);
            }
            _characterTokens.Clear();

            // find the sprite renderer for sizing and sorting order
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            // Tokens draw 100 orders above the host sprite on the same sorting layer. The host
            // needs a SpriteRenderer.
            int baseOrder = sr.sortingOrder + 100;

            // instantiate character tokens
            int index = 0;
            // The foreach casts each state to CharacterStateInternal and throws on any other
            // ICharacterState implementation.
            foreach (CharacterStateInternal cd in GetCharactersInsideHost())
            {
                GameObject newSpriteObject = new GameObject("CharacterToken");
                newSpriteObject.transform.parent = gameObject.transform;
                CharacterToken ct = newSpriteObject.AddComponent<CharacterToken>();

                ct.Setup(cd, baseOrder, sr.sortingLayerName, _tokenGroup, index);
                index++;
                _characterTokens.Add(ct);
            }

            // Only the main sector hotspot shows enemy tokens, taken from the linked sector's main
            // hotspot.
            if (IsMainSectorHotspot)
            {
                // instantiate enemy tokens
                foreach (MonsterStateInternal ed in GetLinkedSector.MainHotspot.EnemiesInSector.GetAllMonsters())
                {
                    GameObject newSpriteObject = new GameObject("EnemyToken");
                    newSpriteObject.transform.parent = gameObject.transform;
                    EnemyToken et = newSpriteObject.AddComponent<EnemyToken>();

                    et.Setup(ed, baseOrder, sr.sortingLayerName, _tokenGroup, index);
                    index++;
                    _characterTokens.Add(et);
                }
            }

            SortCharacterTokens();
        }
        
        /// <summary>
        /// visual representation is moved to another host (see GameManager.MoveCharacter)
        /// </summary>
        /// <param name="characters"></param>
        public virtual void OnMovePeople(List<ICharacterState> characters)
        {
            GameManager.Instance.InvalidateUIValues();
        }

        public virtual void Update()
        {
            // update enemy token visibility
            bool newVisible = !GetLinkedSector.MainHotspot.IsFoggy;
            // Enemy token visibility follows fog every frame; character tokens are left alone.
            foreach (BaseCharacterHostToken ct in _characterTokens)
            {
                if (ct is EnemyToken)
                    ((EnemyToken)ct).SetVisible(newVisible);
            }
        }

        /// <summary>
        /// Checks, if the given characters are draggable (e.g. not same map, not same tower).
        /// This is required to prevent users from going to the same sector, which they are in.
        /// </summary>
        public abstract bool CanDrop(List<ICharacterState> characters);

        public void OnDestroy()
        {
            // Lets holders of a stale reference check HasBeenDestroyed before using this host.
            _hasBeenDestroyed = true;
        }

        public bool HasBeenDestroyed { get { return _hasBeenDestroyed; } }
    }
}
