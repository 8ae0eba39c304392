// Stand-in for AVPro Windows Media (AVProWindowsMediaMovieFromResource), written for this project: no video decoding, a movie loads only if its file exists.
using System;
using System.IO;
using UnityEngine;

public class AVProWindowsMedia
{
    public bool IsFinishedPlaying { get; internal set; }
}

public class AVProWindowsMediaMovieFromResource : MonoBehaviour
{
    public string _folder = string.Empty;
    public string _filename = string.Empty;

    public AVProWindowsMedia MovieInstance { get; private set; }

    public bool LoadMovie(bool autoPlay)
    {
        UnloadMovie();
        if (!File.Exists(Path.Combine(AppContext.BaseDirectory, _folder ?? string.Empty, _filename ?? string.Empty)))
        {
            return false;
        }
        MovieInstance = new AVProWindowsMedia();
        if (autoPlay)
        {
            Play();
        }
        return true;
    }

    public void Play()
    {
        if (MovieInstance != null)
        {
            MovieInstance.IsFinishedPlaying = true;
        }
    }

    public void UnloadMovie()
    {
        MovieInstance = null;
    }
}
