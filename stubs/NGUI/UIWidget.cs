// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UI2DSprite), written for this project: they keep their values, nothing is drawn.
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
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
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
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}
