/*
 * Binds a monster state to a map token, passing the monster's sprite to the shared token setup.
 * Visibility is toggled by enabling or disabling the token's renderer.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    // A monster's token on the map, the twin of CharacterToken
    public class EnemyToken : BaseCharacterHostToken
    {
        public MonsterStateInternal Enemy;

        public void Setup(MonsterStateInternal enemy, int baseSortingOrder, string sortingLayerName, CharacterTokenGroup group, int tmpIndexInGroup)
        {
            Enemy = enemy;

            SetupBase(enemy.Sprite, baseSortingOrder, sortingLayerName, group, tmpIndexInGroup);
        }

        public void SetVisible(bool visible)
        {
            _renderer.enabled = visible;
        }
    }
}
