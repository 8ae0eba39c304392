/*
 * For an ally shield whose sector is vulnerable, shows an arrow sprite at the screen edge nearest
 * the shield's label when that label is outside the view. Start finds the camera, the shield, its
 * health bar and the label through the hierarchy. Each frame, Update clamps the label position
 * into the camera bounds and shows the sprite only if clamping moved it. On non-ally shields the
 * sprite stays hidden.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;

public class IncomingAttackScript : MonoBehaviour
{
    private UnityEngine.Camera cam;
    private UISprite _spriteMobile;
    private UnityEngine.GameObject _referencePositionObject;
    private SectorHealthBar _healthBar;
    private bool _isAlliesShield = false;

    private void Start()
    {
        _spriteMobile = GetComponent<UISprite>();
        _spriteMobile.enabled = false;
        // The camera is searched among the children of the great-grandparent, so this object must
        // sit at least three levels deep.
        cam = this.transform.parent.parent.parent.GetComponentInChildren<UnityEngine.Camera>();
        LifeShieldScript attachedShield = this.GetComponentInParent<LifeShieldScript>();
        _isAlliesShield = attachedShield.IsAllyShield;
        if (_isAlliesShield)
        {
            HotspotInternal ally = attachedShield.attachedSector.MainHotspot;
            // Only ally shields get a health bar, and for others _healthBar stays null, which is
            // why Update checks _isAlliesShield first.
            _healthBar = ally.GetComponent<SectorHealthBar>();
            DebugUtils.Assert(_healthBar != null, "_healthBar is null!");
        }
        _referencePositionObject = this.transform.parent.Find("Label").gameObject;
    }

    private void OnDisable()
    {
        if (_spriteMobile != null)
        {
            _spriteMobile.enabled = false;
        }
    }

    private void Update()
    {
        if (_isAlliesShield)
        {
            bool show = _healthBar.IsSectorVulnerable;
            if (show)
            {
                _spriteMobile.transform.position = _referencePositionObject.transform.position;

                // The margin is a tiny fraction of the screen size: a screen 1920 pixels wide
                // gives about 0.05, which pulls the clamp range in from each edge.
                var arrowWidth = Screen.width - Screen.width / 1.000026f;
                var arrowHeight = Screen.height - Screen.height / 1.00004f;
                var minX = cam.ViewportToWorldPoint(new UnityEngine.Vector3(0f, 0f, 0f)).x + arrowWidth;
                var maxX = cam.ViewportToWorldPoint(new UnityEngine.Vector3(1f, 0f, 0f)).x - arrowWidth;
                var minY = cam.ViewportToWorldPoint(new UnityEngine.Vector3(0f, 0f, 0f)).y + arrowHeight;
                var maxY = cam.ViewportToWorldPoint(new UnityEngine.Vector3(0f, 1f, 0f)).y - arrowHeight;

                var position = _spriteMobile.transform.position;
                UnityEngine.Vector3 pos = new UnityEngine.Vector3(UnityEngine.Mathf.Clamp(position.x, minX, maxX), UnityEngine.Mathf.Clamp(position.y, minY, maxY), 0f);
                // If clamping left the label where it was, the label is already inside the view,
                // so no edge arrow is shown.
                if (pos.x == position.x && pos.y == position.y)
                {
                    show = false;
                }
                else
                {
                    _spriteMobile.transform.position = pos;
                }
            }
            _spriteMobile.enabled = show;
        }
        else
        {
            _spriteMobile.enabled = false;
        }
    }
}
