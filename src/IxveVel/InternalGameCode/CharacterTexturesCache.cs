/*
 * Loads character textures and face sprites from Resources by path and keeps them in two static
 * dictionaries keyed by path, so repeated lookups skip the load. Face lookups first turn a body
 * path into its token path and then use the same texture cache. A face sprite is loaded directly
 * or, failing that, built from the cached texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    // The face of "Characters/KasemBody" is its token, "Characters/Tokens/TokenKasem"
    public static class CharacterTexturesCache
    {
        private static readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public static Texture GetFullBodyTexture(string path)
        {
            return GetTexture(path);
        }

        public static Texture GetFaceTexture(string path)
        {
            return GetTexture(GetFacePath(path));
        }

        public static Sprite GetFaceSprite(string path)
        {
            string facePath = GetFacePath(path);
            Sprite sprite;
            // A cached null, from a failed load or a destroyed object, counts as a miss, so the
            // load is retried on every call until it succeeds.
            if (!_sprites.TryGetValue(facePath, out sprite) || sprite == null)
            {
                sprite = Resources.Load<Sprite>(facePath);
                if (sprite == null)
                {
                    Texture2D texture = GetTexture(facePath) as Texture2D;
                    if (texture != null)
                    {
                        // Covers the whole texture with a centred pivot.
                        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    }
                }
                _sprites[facePath] = sprite;
            }
            return sprite;
        }

        private static Texture GetTexture(string path)
        {
            Texture texture;
            if (!_textures.TryGetValue(path, out texture) || texture == null)
            {
                texture = Resources.Load<Texture>(path);
                _textures[path] = texture;
            }
            return texture;
        }

        private static string GetFacePath(string path)
        {
            // Example: "Characters/KasemBody" gives "Kasem", because every "Body" after the last
            // slash is removed. A path without a slash keeps the whole string, since LastIndexOf
            // returns -1.
            string name = path.Substring(path.LastIndexOf('/') + 1).Replace("Body", string.Empty);
            return "Characters/Tokens/Token" + name;
        }
    }
}
