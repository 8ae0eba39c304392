/*
 * Measures average frame rate over one-second windows, logging a warning when it falls below
 * LowFPSThreshold and writing the profile timer stats at the end of each window. OnGUI draws a
 * debug overlay with the last window's FPS, the camera zoom, a cheats banner and the debug session
 * id. Update produces _fps, and OnGUI only reads it.
 */
using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode
{
public class RuntimeStats : MonoBehaviour
{
    public const float UpdateInterval = 1.0f; // update interval is 1 second

    public const float LowFPSThreshold = 12.0f;
    public const float PerfWarningPercentThreshold = 30;

    private float _accum = 0f; // FPS accumulated over the interval
    private int _frames = 0; // Frames drawn over the interval
    private float _timeleft; // Left time for current interval
    private float _fps = 0; // Average FPS of the last interval

    void Start()
    {
        _timeleft = UpdateInterval;
    }

    void Update()
    {
        _timeleft -= Time.deltaTime;
        // Each frame adds its instantaneous FPS scaled by timeScale. At 0.02 s per frame and
        // timeScale 1, each adds 50, giving an average of 50, while a timeScale of 0 adds 0.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        // Interval ended - update GUI text and start new interval
        if(_timeleft <= 0.0)
        {
            // _frames is at least 1 here because it was incremented above.
            _fps = _accum / _frames;
            if(_fps < LowFPSThreshold)
            {
                Debug.Log(string.Format("PERF_WARNING LOW_FPS: {0:0.00}", _fps));
            }

            // _timeleft is zero or negative, so the elapsed time is at least 1000 ms: _timeleft
            // -0.015 gives 1015 ms.
            var stats = StaticProfileTimer.GetStatsAndReset((UpdateInterval - _timeleft) * 1000, PerfWarningPercentThreshold);
            foreach(var s in stats) Debug.Log(s);

            //  New interval
            _timeleft = UpdateInterval;
            // The window restarts at the full interval, and the overshoot is discarded.
            _accum = 0.0F;
            _frames = 0;
        }
    }

    void OnGUI()
    {
        if(DebugCommands.HideHUD) return;

        GUI.depth = 0;
        using(new GUIColorScope(new Color(0.2f, 0.2f, 0.2f)))
        {
            var space = 10;

            // The FPS line needs both the config flag and cheat inputs enabled.
            if(GeneralConfig.DisplayFPSOnScreen && DebugCommands.CheatInputsEnabled)
            {
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                GUILayout.BeginHorizontal();
                {
                    GUILayout.FlexibleSpace();

                    var zoom = 0f;
                    if(GameManager.Instance.GameStarted)
                    {
                        // Zoom reads 0 until the game has started.
                        zoom = GameManager.Instance.CameraOrthoSize;
                    }

                    GUILayout.Label(string.Format("FPS: {0:0.0}, Zoom: {1:0.0}", _fps, zoom));
                    GUILayout.Space(space);
                }
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }

            // This area starts 20 px down so its lines sit below the FPS line.
            GUILayout.BeginArea(new Rect(0, 20, Screen.width, Screen.height));
            GUILayout.BeginVertical();
            {
                if(DebugCommands.CheatInputsEnabled)
                {
                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.FlexibleSpace();
                        GUILayout.Label("CHEATS ENABLED");
                        GUILayout.Space(space);
                    }
                    GUILayout.EndHorizontal();

                    // The session id line appears only when a statistics object exists.
                    if(GameManager.Instance.DebugStatistics != null)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        var text = string.Format("Debug Session ID: {0}", GameManager.Instance.DebugStatistics.GetGameSessionId());
                        GUILayout.Label(text);
                        GUILayout.Space(space);
                        GUILayout.EndHorizontal();
                    }
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
}
