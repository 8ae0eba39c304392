/*
 * Plays one-shot map effects after an optional delay, using coroutines started on
 * GameManager.Instance because these classes are not MonoBehaviours. TokenMapAnimation switches on
 * a child object under a hotspot's allied shield and replays its tweens. SpecialMapAnimation
 * instantiates a prefab under a parent and keeps it hidden through the delay. It then shows the
 * prefab, plays a sound and destroys it once its Animator's current state on layer 0 has played
 * through. Both playbacks call GameManager.Instance.CoroutineEnd as their last step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using IxveVel.InternalGameCode.Utils;

namespace IxveVel.InternalGameCode
{
    public abstract class BaseMapAnimation
    {
        /// <summary>
        /// extraDelay is seconds to wait before playing; the base version does nothing, and
        /// SpecialMapAnimation adds extraDelay to its own stored delay.
        /// </summary>
        public virtual void PlayAnimation(float extraDelay) {}
    }

    public class TokenMapAnimation : BaseMapAnimation
    {
        /// <summary>
        /// A Transform.Find path relative to the allied shield, so it can name a nested child with
        /// slashes.
        /// </summary>
        public string _animPath;
        public HotspotInternal _hotspot;
        
        public TokenMapAnimation(string animPath, HotspotInternal hotspot)
        {
            _animPath = animPath;
            _hotspot = hotspot;
        }

        public override void PlayAnimation(float extraDelay)
        {
            GameManager.Instance.StartCoroutine(MapAnimPlayback(extraDelay));
        }

        IEnumerator MapAnimPlayback(float waitForSeconds)
        {
            // A zero or negative delay starts at once, in the same frame as PlayAnimation, with no
            // yield.
            if (waitForSeconds > 0)
            {
                yield return new WaitForSeconds(waitForSeconds);
            }

            SectorHealthBar bar = _hotspot.GetComponent<SectorHealthBar>();
            if (bar != null)
            { 
                var shield = bar.AlliesShield;
                if (shield != null)
                { 
                    // The token is switched on first so it is visible while ResetTweeners replays
                    // its tweens from their starting values.
                    GameObject token = shield.transform.Find(_animPath).gameObject;
                    token.SetActive(true);
                    AnimUtils.ResetTweeners(token);
                }
            }
            // Reached whether or not the hotspot has a health bar or shield, so CoroutineEnd
            // follows every playback started by PlayAnimation.
            GameManager.Instance.CoroutineEnd();

        }
        
    }

    public class SpecialMapAnimation : BaseMapAnimation
    {
        public string _prefabLocation;
        public float _delay;
        public float _scale;
        public Transform _parentTransform;
        public AudioClip _soundToPlay;
        /// <summary>
        /// Set only by the GameObject constructor, and used only while _prefabLocation is null.
        /// </summary>
        private GameObject _prefab;


        public SpecialMapAnimation(GameObject prefab, float delay, float scale, Transform parentTransform, AudioClip soundToPlay)
        {
            _prefab = prefab;
            // A null location is what makes TriggerMapAnim fall back to _prefab.
            _prefabLocation = null;
            _delay = delay;
            _scale = scale;
            _parentTransform = parentTransform;
            _soundToPlay = soundToPlay;
        }
        public SpecialMapAnimation(string prefabLocation, float delay, float scale, Transform parentTransform, AudioClip soundToPlay)
        {
            _prefabLocation = prefabLocation;
            _delay = delay;
            _scale = scale;
            _parentTransform = parentTransform;
            _soundToPlay = soundToPlay;
        }

        public override void PlayAnimation(float extraDelay)
        {
            // Example: a _delay of 0.5 and an extraDelay of 1.0 give a 1.5 second wait before the
            // effect appears.
            TriggerMapAnim(_prefabLocation, _delay + extraDelay, _scale, _parentTransform, _soundToPlay);
        }

        public void TriggerMapAnim(string prefabLocation, float delay, float scale, Transform parentTransform, AudioClip soundToPlay)
        {
            // A non-null location is loaded through Init.LoadPrefab; a null argument falls back to
            // this instance's _prefab field, not to any prefab passed elsewhere.
            var prefab = prefabLocation != null ? Init.LoadPrefab(prefabLocation) : _prefab;
            var go = (GameObject)GameObject.Instantiate(prefab);
            // Kept inactive so nothing shows and the Animator does not start during the delay.
            go.SetActive(false);
            // The parent is set before position and scale, so both are local to parentTransform:
            // the effect sits at the parent's origin, scaled by scale on all three axes.
            go.transform.parent = parentTransform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one * scale;

            GameManager.Instance.StartCoroutine(MapAnimPlayback(go, delay, soundToPlay));
        }

        /// <summary>
        /// Does the same as the overload above, but reads every setting from the fields and adds no
        /// extra delay.
        /// </summary>
        public void TriggerMapAnim()
        {
            UnityEngine.Object prefab;
            
            if (_prefabLocation != null)
            {
                prefab = Init.LoadPrefab(_prefabLocation);
            }
            else
            {
                prefab = _prefab;
            }
            
            var go = (GameObject)GameObject.Instantiate(prefab);
            go.SetActive(false);
            go.transform.parent = _parentTransform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one * _scale;

            GameManager.Instance.StartCoroutine(MapAnimPlayback(go, _delay, _soundToPlay));
        }

        IEnumerator MapAnimPlayback(GameObject rootObject, float waitForSeconds, AudioClip soundToPlay)
        {
            if (waitForSeconds > 0)
            {
                yield return new WaitForSeconds(waitForSeconds);
            }

            // Activated before the lookup because GetComponentInChildren skips inactive objects by
            // default.
            rootObject.SetActive(true);
            var animator = rootObject.GetComponentInChildren<Animator>();

            // Make sure animation "begins" at least one frame
            yield return 0;

            if (soundToPlay != null)
            {
                GameManager.Instance.PlayOneShotSound(soundToPlay);
            }

            while(true)
            {
                // normalizedTime reaches 1.0 when the current state on layer 0 finishes its first
                // full play; polling every 0.2 s means the object can stay up to about that long
                // after the end.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.2f);
                }
            }

            UnityEngine.Object.Destroy(rootObject);
            GameManager.Instance.CoroutineEnd();
        }

    }
}
