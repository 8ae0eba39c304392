/*
 * Fades a tinted UITexture as the camera zooms. Once the game has started, each frame checks
 * whether the camera's orthographic size has changed. If it has, the size is mapped to a 0–1 ratio
 * between the configured minimum size and a scaled maximum size. That ratio is then remapped to
 * start from MinDistanceRatio and used to lerp the alpha between MinAlpha and MaxAlpha.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;
using UnityEngine;

public class AirFilterScript : MonoBehaviour
{
    public float MaxDistanceRatio = 1f;
    public Color Tint;
    public float MinAlpha;
    public float MaxAlpha;
    public float MinDistanceRatio;

    private UITexture _myTexture;
    /// <summary>
    /// Starts at -1 so the first comparison in Update differs for any non-negative ortho size.
    /// </summary>
    private float _lastCameraOrtho = -1f;

    private void Start()
    {
        _myTexture = GetComponent<UITexture>();
        DebugUtils.Assert(_myTexture != null, "Could not find UITexture!");
        // Clamping both ratios keeps the remap in Update inside 0..1.
        MinDistanceRatio = Mathf.Clamp(MinDistanceRatio, 0f, 1f);
        MaxDistanceRatio = Mathf.Clamp(MaxDistanceRatio, 0f, 1f);
    }

    private void Update()
    {
        if (GameManager.IsInstantiated && GameManager.Instance.GameStarted)
        {
            var orthoSize = GameManager.Instance.CameraOrthoSize;
            if (_lastCameraOrtho != orthoSize)
            {
                var maxCameraOrtho = GeneralConfig.CameraMaxOrthoSize * this.MaxDistanceRatio;
                if (maxCameraOrtho > 0)
                {
                    // Example: min size 5, max size 20, MaxDistanceRatio 1 and ortho 12.5 give
                    // (12.5-5)/(20-5) = 0.5.
                    var distanceRatio = (orthoSize - GeneralConfig.CameraMinOrthoSize) / (maxCameraOrtho - GeneralConfig.CameraMinOrthoSize);
                    distanceRatio = Mathf.Clamp(distanceRatio, 0f, 1f);
                    // The MinDistanceRatio == 1 test keeps the division below from dividing by
                    // zero. Example: MinDistanceRatio 0.2 and ratio 0.5 give (0.5-0.2)/0.8 =
                    // 0.375.
                    if (distanceRatio < this.MinDistanceRatio || this.MinDistanceRatio == 1f)
                    {
                        distanceRatio = 0f;
                    }
                    else
                    {
                        distanceRatio = (distanceRatio - this.MinDistanceRatio) / (1f - this.MinDistanceRatio);
                    }

                    Color color = this.Tint;
                    color.a = Mathf.Lerp(this.MinAlpha, this.MaxAlpha, distanceRatio);
                    _myTexture.color = color;
                    // The size is cached only after a color is applied. When maxCameraOrtho is not
                    // positive, the check repeats on every frame.
                    _lastCameraOrtho = orthoSize;
                }
            }
        }
    }
}
