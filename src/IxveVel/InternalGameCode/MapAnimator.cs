/*
 * Collects map animations in two static queues and plays them in one go when PlayAllAnimations is
 * called, then empties both queues. Token animations are staggered per hotspot, while special
 * animations all start at once.
 */
using System.Collections.Generic;

namespace IxveVel.InternalGameCode
{
    // Map animations that the tasks ask for during upkeep, played once the upkeep is over
    public class MapAnimator
    {
        private const float DelayBetweenTokenAnimations = 0.3f;

        private static MapAnimator _instance;

        private static readonly List<TokenMapAnimation> _tokenAnimations = new List<TokenMapAnimation>();
        private static readonly List<KeyValuePair<HotspotInternal, SpecialMapAnimation>> _specialAnimations = new List<KeyValuePair<HotspotInternal, SpecialMapAnimation>>();

        public static MapAnimator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MapAnimator();
                }
                return _instance;
            }
        }

        public static void AddAnimationToQueue(TokenMapAnimation animation)
        {
            _tokenAnimations.Add(animation);
        }

        public static void AddAnimationToQueue(HotspotInternal hotspot, SpecialMapAnimation animation)
        {
            _specialAnimations.Add(new KeyValuePair<HotspotInternal, SpecialMapAnimation>(hotspot, animation));
        }

        // token animations of a same hotspot play one after the other
        public void PlayAllAnimations()
        {
            // Each hotspot has its own running delay, starting at zero as TryGetValue's default.
            // Three tokens on one hotspot start at 0, 0.3 and 0.6 seconds, while a token on
            // another hotspot starts at 0.
            Dictionary<HotspotInternal, float> delays = new Dictionary<HotspotInternal, float>();
            foreach (TokenMapAnimation animation in _tokenAnimations)
            {
                float delay;
                delays.TryGetValue(animation._hotspot, out delay);
                animation.PlayAnimation(delay);
                delays[animation._hotspot] = delay + DelayBetweenTokenAnimations;
            }
            foreach (KeyValuePair<HotspotInternal, SpecialMapAnimation> animation in _specialAnimations)
            {
                animation.Value.PlayAnimation(0);
            }
            // Because the queues are cleared after playing, each queued animation plays once;
            // anything added later waits for the next call.
            _tokenAnimations.Clear();
            _specialAnimations.Clear();
        }
    }
}
