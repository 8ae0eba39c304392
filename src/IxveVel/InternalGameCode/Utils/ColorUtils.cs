/*
 * Converts between packed 0xAARRGGBB integers and Unity Colors, and scales or offsets color
 * channels.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode.Utils
{
    public static class ColorUtils
    {
        /// <summary>
        /// Reads hex as 0xRRGGBB with full alpha and ignores any top byte. Example: 0x336699 gives
        /// r 0.2, g 0.4, b 0.6, a 1.
        /// </summary>
        public static Color ColorFromHex(this uint hex)
        {
            return ColorFromHex(hex, false);
        }
        public static Color ColorFromHex(uint hex, bool hasAlpha)
        {
            uint alpha; 

            if (hasAlpha) {
                alpha   = (hex & 0xff000000)>>24;
            } else {
                alpha = 255;
            }
            
            uint red    = (hex & 0x00ff0000)>>16;
            uint green  = (hex & 0x0000ff00)>>8;
            uint blue   = hex & 0x000000ff;
            return new Color((float)red / 255.0f, (float)green / 255.0f, (float)blue / 255.0f, (float)alpha / 255.0f);
        }

        /// <summary>
        /// Alpha always goes into the top byte, so read the result back with ColorFromHex(hex,
        /// true). Each channel is truncated, not rounded: 0.5 becomes 127.
        /// </summary>
        public static uint ColorToHex(Color c)
        {
            uint hex = 0;
            hex |= ((uint)(c.a * 255.0f) << 24);
            hex |= ((uint)(c.r * 255.0f) << 16);
            hex |= ((uint)(c.g * 255.0f) << 08);
            hex |= ((uint)(c.b * 255.0f) << 00);
            return hex;
        }

        public static Color MulColor(Color c, float f)
        {
            // Scales the three color channels by f and leaves alpha as it is.
            return MulColor(c, f, f, f, 1);
        }
    
        public static Color MulColor(this Color c, float fR, float fG, float fB, float fA)
        {
            return new Color(c.r * fR, c.g * fG, c.b * fB, c.a * fA);
        }

        public static Color ProcessAlphaMultiplier(Color c, float multiplier)
        {
            // Delegates to MulColor(c, multiplier), so red, green and blue are scaled and alpha
            // stays unchanged.
            return MulColor(c, multiplier);
        }

        /// <summary>
        /// Channels are not clamped here, so sums can go above 1.
        /// </summary>
        public static Color AddColor(Color c, float fR, float fG, float fB)
        {
            return new Color(c.r + fR, c.g + fG, c.b + fB, c.a);
        }
    }
}
