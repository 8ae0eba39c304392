/*
 * Temporarily tints and reshades every sprite under a root object and puts each one back on
 * Dispose, so it suits a using block. Sprites that belong to a hotspot, or whose object is named
 * "SectorGlow", are left untouched. The constructor records each affected renderer's color and
 * shader in three parallel lists, and Dispose restores them by index before clearing all three
 * lists.
 */
using System.Collections.Generic;
using IxveVel.InternalGameCode.Utils;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class ChangeChildObjectsColorScope : System.IDisposable
    {
        public readonly Color TargetColor;

        List<SpriteRenderer> _renderers = new List<SpriteRenderer>();
        List<Color> _colors = new List<Color>();
        List<Shader> _shaders = new List<Shader>();

        public ChangeChildObjectsColorScope(GameObject rootObject, Color targetColor, Shader selectedShader)
        {
            TargetColor = targetColor;

            foreach (SpriteRenderer spriteRenderer in rootObject.GetComponentsInChildren<SpriteRenderer>())
            {
                if (!IsHotspotOrChildOfHotspot(spriteRenderer) && spriteRenderer.gameObject.name != "SectorGlow")
                {
                    _renderers.Add(spriteRenderer);
                    _colors.Add(spriteRenderer.color);
                    // The stored color is the one from before the tint, so restoring it undoes the
                    // tint.
                    spriteRenderer.color = spriteRenderer.color.MulColor(targetColor.r, targetColor.g, targetColor.b, targetColor.a);

                    _shaders.Add(spriteRenderer.material.shader);
                    spriteRenderer.material.shader = selectedShader;
                }
            }
        }

        private bool IsHotspotOrChildOfHotspot(SpriteRenderer renderer)
        {
            // Checks the object itself and then its parents; a hotspot on either means the sprite
            // is skipped.
            return renderer.gameObject.GetComponent<HotspotInternal>() != null || renderer.gameObject.GetComponentInParent<HotspotInternal>() != null;
        }

        /// <summary>
        /// Change a shader's custom color
        /// </summary>
        /// <param name="propertyName">Name of shader color property</param>
        /// <param name="c">Color</param>
        public void UpdateMaterialColor( string propertyName, Color c)
        {
            // Reaches only the renderers captured by the constructor, and none after Dispose has
            // cleared the list.
            foreach (var renderer in _renderers)
            {
                renderer.material.SetColor(propertyName, c);
            }
        }

        /// <summary>
        /// Restores each renderer from the same index in the saved lists; after the clear, a second
        /// Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < _renderers.Count; i++)
            {
                _renderers[i].material.shader = _shaders[i];
                _renderers[i].color = _colors[i];
            }
            _renderers.Clear();
            _colors.Clear();
            _shaders.Clear();
        }
    }
}
