/*
 * Abstract base for cat items; each subclass supplies a localized display name and an image.
 */
using UnityEngine;
using IxveVel.Public;

public abstract class BaseCatItem
{
	public abstract UntranslatedText DisplayName { get; }

	public abstract Texture2D ItemImage { get; }
}
