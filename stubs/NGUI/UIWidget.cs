// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UI2DSprite), written for this project: they keep their values, nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public Bounds CalculateBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(width, height, 0f));
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public NGUIText.Alignment alignment;

    // For the runner's screen: the text of every active label, without NGUI's [b], [FF0000], [-] markup.
    internal static IEnumerable<string> ScreenTexts()
    {
        foreach (UILabel label in FindObjectsOfType<UILabel>())
        {
            if (label.isActiveAndEnabled && !string.IsNullOrWhiteSpace(label.text))
            {
                yield return Regex.Replace(label.text, @"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bisu]|/?su[bp]|/?c|/?url(?:=[^\]]*)?)\]", "").Trim();
            }
        }
        if (!string.IsNullOrWhiteSpace(UITooltip.text))
        {
            yield return "Tooltip: " + UITooltip.text.Trim();
        }
    }
}

public class UISprite : UIWidget
{
    private float _fillAmount = 1f;

    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public bool fixedAspect;

    // A texture widget that the blank scene held shows a blank texture.
    private void Awake()
    {
        if (gameObject._placeholder && mainTexture == null)
        {
            mainTexture = new Texture2D { name = name };
        }
    }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}
