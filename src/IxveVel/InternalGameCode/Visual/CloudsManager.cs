/*
 * Keeps one cloud sprite per hotspot, placed at the centre of the hotspot's sector, and fades it
 * toward opaque while the hotspot is foggy and toward clear otherwise. Setup replaces any earlier
 * clouds and sets their alpha at once. Later Tick(false) calls move the alpha gradually.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxveVel.InternalGameCode.Visual
{
    // Fog of war: a cloud over every foggy sector
    public class CloudsManager
    {
        private const string CloudsSpritePath = "UI/Clouds";
        private const float FadeSpeed = 1.5f;
        private const int CloudsSortingOrder = 1000;

        private readonly Dictionary<HotspotInternal, SpriteRenderer> _clouds = new Dictionary<HotspotInternal, SpriteRenderer>();

        public void Setup()
        {
            // Clouds already destroyed with their sector compare equal to null in Unity and are
            // skipped.
            foreach (SpriteRenderer oldCloud in _clouds.Values)
            {
                if (oldCloud != null) Object.Destroy(oldCloud.gameObject);
            }
            _clouds.Clear();
            Sprite sprite = Resources.Load<Sprite>(CloudsSpritePath);
            GameManager.Instance.VisitAllHotspotsInternal(hotspot =>
            {
                GameObject cloud = new GameObject("Clouds");
                cloud.transform.parent = hotspot.LinkedSector.transform;
                cloud.transform.localPosition = Vector3.zero;
                SpriteRenderer cloudRenderer = cloud.AddComponent<SpriteRenderer>();
                cloudRenderer.sprite = sprite;
                cloudRenderer.sortingOrder = CloudsSortingOrder;
                _clouds[hotspot] = cloudRenderer;
            }, true);
            Tick(true);
        }

        public void Tick(bool instant)
        {
            // Clouds show only in the normal floor display; any other debug display fades every
            // cloud out.
            bool showClouds = DebugCommands.ShowFloorLevel == DebugCommands.ShowFloorState.Normal;
            foreach (KeyValuePair<HotspotInternal, SpriteRenderer> pair in _clouds)
            {
                if (pair.Value == null)
                {
                    continue;
                }
                float target = showClouds && pair.Key.IsFoggy ? 1f : 0f;
                Color color = pair.Value.color;
                // FadeSpeed is alpha per second: at 60 frames a second alpha moves 0.025 a frame,
                // so a full fade takes about two thirds of a second.
                color.a = instant ? target : Mathf.MoveTowards(color.a, target, FadeSpeed * Time.deltaTime);
                pair.Value.color = color;
                pair.Value.enabled = color.a > 0f;
            }
        }
    }
}
