/*
 * Shows one combat side's points as a number and as a life bar filled by current over starting
 * points. The two child widgets are found by name on the first SetValue and reused after that.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class CombatShieldsScript : MonoBehaviour
    {
        public bool IsAlliesShield;

        private UILabel _pointsLabel;
        private UISprite _lifeBar;

        public void SetValue(int current, int atStart)
        {
            if (_pointsLabel == null)
            {
                _pointsLabel = transform.Find("CombatPoints").GetComponent<UILabel>();
                _lifeBar = transform.Find("LifeBar").GetComponent<UISprite>();
            }

            _pointsLabel.text = current.ToString();
            // Example: 30 of 40 fills 0.75. A zero start gives an empty bar instead of dividing by
            // zero.
            _lifeBar.fillAmount = atStart > 0 ? (float)current / (float)atStart : 0.0f;
        }
    }
}
