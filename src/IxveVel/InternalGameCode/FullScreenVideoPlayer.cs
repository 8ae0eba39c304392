/*
 * Plays a movie full screen through the movie component on the transition screen's
 * WinMediaPlayback object, then hands control back through a callback. Setup loads the clip and
 * resumes at once if loading fails. The first Update saves and overrides the capture frame rate,
 * vsync and cursor state, disables the five scene cameras and starts playback. Later Updates watch
 * for the clip's end or the Escape key. ResumeAfterMovie runs once: it re-enables the cameras,
 * unloads the clip, restores the saved settings if they were taken, destroys this component and
 * calls the callback.
 */
using IxveVel.Public;
using System;
using System.IO;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class FullScreenVideoPlayer : MonoBehaviour
    {
        public delegate void ResumeAfterVideoCallback();
        /// <summary>
        /// Static values applied to Time.captureFramerate and QualitySettings.vSyncCount while a
        /// movie plays. Zero means real-time frame stepping and no vsync respectively.
        /// </summary>
        public static int FIXED_UPDATE_RATE = 0;
        public static int VSYNC = 0;
        private AVProWindowsMediaMovieFromResource _wmpMovie = null;
        private bool _ready = false;
        private bool _destroyed = false;
        private int _previousCaptureFramerate = 0;
        private int _previousVSyncSetting = 0;
        private bool _previousShowCursor = false;
        private bool _previousLockCursor = false;
        private ResumeAfterVideoCallback _resumeCallback = null;
        /// <summary>
        /// Static, so it spans every player instance. Update asserts it is false before starting
        /// playback.
        /// </summary>
        public static bool Playing { get; private set; }
        private bool Loaded { get; set; }

        public void Setup(string moviePath, ResumeAfterVideoCallback callback)
        {
            _resumeCallback = callback;
            GameObject moviePlaybackObj = NGUITransitionScreen.Instance.GetObject("WinMediaPlayback");
            moviePlaybackObj.SetActive(true);
            _wmpMovie = moviePlaybackObj.GetComponent<AVProWindowsMediaMovieFromResource>();
            // Example: "Movies/Intro" gives the file name "Intro.bytes" and the folder "Movies"
            // joined under "Assets/Resources".
            _wmpMovie._filename = Path.GetFileName(moviePath) + ".bytes";
            _wmpMovie._folder = Path.Combine("Assets/Resources", Path.GetDirectoryName(moviePath));
            IxveVel.Public.DebugUtils.LogInfo("Loading movie '{0}' located at '{1}'", new object[] { _wmpMovie._filename, _wmpMovie._folder });
            Loaded = _wmpMovie.LoadMovie(false);
            IxveVel.Public.DebugUtils.LogInfo("Forcing Garbage-Collection");
            GC.Collect();
            IxveVel.Public.DebugUtils.LogInfo("End Garbage-Collection");

            if (!Loaded)
            {
                IxveVel.Public.DebugUtils.LogWarning("Movie clip not found: {0}", new object[] { moviePath });
                // A failed load resumes right away, so the callback runs from within Setup.
                ResumeAfterMovie();
            }
            else
            {
                IxveVel.Public.DebugUtils.LogWarning("Loaded movie clip: {0}", new object[] { moviePath });
            }
        }

        /// <summary>
        /// The _destroyed guard means the end-of-clip check and the Escape check, which can both
        /// fire, restore state and call back only once.
        /// </summary>
        private void ResumeAfterMovie()
        {
            if (_destroyed == false)
            {
                _destroyed = true;
                Playing = false;
                CameraControls.MainCamera.enabled = true;
                CameraControls.BackgroundCamera.enabled = true;
                CameraControls.UIDynamicZoomCamera.enabled = true;
                CameraControls.UIStaticZoomCamera.enabled = true;
                CameraControls.ParticlesCamera.enabled = true;

                if (Loaded == true)
                {
                    _wmpMovie.UnloadMovie();
                }

                // The saved settings exist only after the first Update. Without this check, a
                // failed Setup would overwrite the real settings with the zero defaults.
                if (_ready)
                {
                    Time.captureFramerate = _previousCaptureFramerate;
                    QualitySettings.vSyncCount = _previousVSyncSetting;
                    Screen.showCursor = _previousShowCursor;
                    Screen.lockCursor = _previousLockCursor;
                }

                // Unity delays Destroy until the end of the frame, so the callback still runs on a
                // live component.
                Destroy(this);
                if (_resumeCallback != null)
                {
                    _resumeCallback();
                }
            }
        }

        public void Update()
        {
            // One-time start on the first frame after Setup. The current settings are saved before
            // being overridden so ResumeAfterMovie can restore them.
            if (_ready == false)
            {
                _ready = true;
                if (_ready)
                {
                    _previousCaptureFramerate = Time.captureFramerate;
                    Time.captureFramerate = FullScreenVideoPlayer.FIXED_UPDATE_RATE;
                    _previousVSyncSetting = QualitySettings.vSyncCount;
                    QualitySettings.vSyncCount = FullScreenVideoPlayer.VSYNC;
                    _previousShowCursor = Screen.showCursor;
                    Screen.showCursor = false;
                    _previousLockCursor = Screen.lockCursor;
                    Screen.lockCursor = true;

                    DebugUtils.Assert(Playing == false, "Already playing a movie!");
                    Playing = true;
                    // Each camera is expected to be enabled. A disabled one trips the assert but
                    // is still switched off.
                    DisableCameraOrAssert(CameraControls.MainCamera);
                    DisableCameraOrAssert(CameraControls.BackgroundCamera);
                    DisableCameraOrAssert(CameraControls.UIDynamicZoomCamera);
                    DisableCameraOrAssert(CameraControls.UIStaticZoomCamera);
                    DisableCameraOrAssert(CameraControls.ParticlesCamera);
                    _wmpMovie.Play();
                    IxveVel.Public.DebugUtils.LogWarning("Movie Playing");
                }
            }
            if (_ready)
            {
                if (_wmpMovie.MovieInstance.IsFinishedPlaying)
                {
                    ResumeAfterMovie();
                    IxveVel.Public.DebugUtils.LogWarning("Movie Finished Playing");
                }
            }
            // Escape is read with GetKey, so holding it on any frame ends the movie. The
            // _destroyed guard turns repeat calls into no-ops.
            if (Input.GetKey(KeyCode.Escape))
            {
                ResumeAfterMovie();
                IxveVel.Public.DebugUtils.LogWarning("Movie skipped by ESC key");
            }
        }

        private void DisableCameraOrAssert(Camera c)
        {
            DebugUtils.Assert(c.enabled, String.Format("Camera '{0}' not enabled!", c.name));
            c.enabled = false;
        }
    }
}
