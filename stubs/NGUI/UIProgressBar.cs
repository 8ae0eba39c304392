// Stand-in for NGUI's progress bars (UIProgressBar, UIScrollBar, UISlider), written for this project: they keep a value between 0 and 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    private float _value = 1f;

    public float value
    {
        get { return _value; }
        set { _value = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UIScrollBar : UIProgressBar
{
}

public class UISlider : UIProgressBar
{
}
