/*
 * Shows the credits text as an immediate-mode GUI label that scrolls up over a full-screen black
 * texture, then destroys itself and invokes the callback given to Setup. Update only advances and
 * checks for an end while a callback is set, so Setup must be called for the credits to move or
 * close. Escape, a left click, or the text leaving the top of the screen ends them. A static
 * counter, raised in Start and lowered in OnDisable, backs Opened for other code.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class CreditsRoll : MonoBehaviour
    {
        private FullScreenVideoPlayer.ResumeAfterVideoCallback _callback;

        private GUIContent _textToDisplay;
        private GUIStyle _labelStyle;

        private float _offset;

        private Vector2 _contentSize;

        public const int MarginLeft = 50;
        private const float StartOffset = 1f;
        private const float SCROLL_SPEED = 50f;

        private static int _openedCount = 0;
        public static bool Opened { get { return _openedCount > 0; } }

        public void Start()
        {
            _textToDisplay = new GUIContent(Text.Get("HighlandsCredits").Translate());
            _openedCount++;
        }

        public void OnDisable()
        {
            _openedCount--;
        }

        public void Setup(FullScreenVideoPlayer.ResumeAfterVideoCallback callback)
        {
            this._callback = callback;
        }

        public void Update()
        {
            if (_callback != null)
            {
                if (Input.GetKey(KeyCode.Escape) || Input.GetMouseButtonDown(0))
                {
                    EndCredits();
                }

                _offset += SCROLL_SPEED * Time.unscaledDeltaTime;
                // Ends once the text has travelled its own height plus one screen; with a 720 px
                // screen and 2000 px of text that is 2720 px, about 54 s at 50 px per second.
                if (_offset > _contentSize.y + Screen.height * StartOffset)
                {
                    EndCredits();
                }
            }
        }

        private void EndCredits()
        {
            Destroy(this);
            if (_callback != null)
            {
				_callback();
            }
        }

        public void OnGUI()
        {
            // Because of an odd rendering bug, if we initialise custom styles before Start() is loaded, they won't render text properly.
            if (_labelStyle == null)
            {
                _labelStyle = new GUIStyle(GUI.skin.label);
                if (GeneralConfig.CreditsFont != null)
                {
                    _labelStyle.font = GeneralConfig.CreditsFont;
                }
                _labelStyle.fontSize = 24;
                _labelStyle.font = GeneralConfig.CreditsFont;

                _contentSize = _labelStyle.CalcSize(_textToDisplay);
            }

            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), HUDGeneral.BlackBackground);

            int offsetPos = Mathf.FloorToInt(_offset);

            // The top edge starts one screen height down, just below the bottom of the screen, and
            // rises by the whole-pixel offset.
            GUI.Label(new Rect(MarginLeft, Screen.height * StartOffset - offsetPos, Screen.width, _contentSize.y), _textToDisplay, _labelStyle);
        }
    }
}
