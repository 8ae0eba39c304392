/*
 * Tracks at most one additively loaded scene by name. StartScene stops any scene already playing,
 * records the new name and loads the scene. StopScene destroys the root objects that carry that
 * name and clears it.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode.Visual
{
    // An animation scene (the title screen, a cutscene) loaded over the map
    public class AnimManager
    {
        private string _playingAnimName;

        public bool IsAnimPlaying
        {
            get { return _playingAnimName != null; }
        }

        public string PlayingAnimName
        {
            get { return _playingAnimName; }
        }

        public void StartScene(string sceneName)
        {
            if (IsAnimPlaying)
            {
                StopScene();
            }
            DebugUtils.LogInfo("Starting animation scene '{0}'", sceneName);
            _playingAnimName = sceneName;
            Application.LoadLevelAdditive(sceneName);
        }

        public void StopScene()
        {
            // With nothing playing this does nothing.
            if (!IsAnimPlaying)
            {
                return;
            }
            // the scene's objects are under a root named after it
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                // Only root transforms are matched, and every root with the scene's name is
                // destroyed.
                if (t.parent == null && t.name == _playingAnimName)
                {
                    Object.Destroy(t.gameObject);
                }
            }
            _playingAnimName = null;
        }
    }
}
