/*
 * Wraps an AudioSource created at play time and sets its volume as the bus volume from config
 * times a fixed per-sound volume. It tracks pause and stop state so HasEnded can tell pollers when
 * the sound is done. StopSound, disable and destroy each mark the object as ended for good. The
 * static IsAudioPaused setter forwards to GameManager to pause or resume every sound object.
 */
using UnityEngine;
using IxveVel.Public;
using IxveVel.Public.DataModel;

namespace IxveVel.InternalGameCode
{
public class SoundObject : MonoBehaviour, ISoundObject
{
    AudioSource _source;
    AudioBus _audioBus;
    float _staticVolume;
    bool _disabledDestroyedOrStopped = false;

    public void UpdateVolume()
    {
        float gameVolume = 1f;
        switch(_audioBus)
        {
            case AudioBus.General:
                gameVolume = GeneralConfig.SoundFXVolume;
            break;
            case AudioBus.Music:
                gameVolume = GeneralConfig.MusicVolume;
            break;
            // An unhandled bus logs a warning and keeps a factor of 1.
            default:
                DebugUtils.LogWarning("Unhandled AudioBus type: {0}", _audioBus);
            break;
        }

        if(_source != null)
        {
            // Example: music volume 0.5 and static volume 0.8 give 0.4.
            _source.volume = gameVolume * _staticVolume;
        }
    }

    public void CreateAndPlayAudioSource(AudioClip clip, AudioBus bus, float volume)
    {
        _source = gameObject.AddComponent<AudioSource>();
        _source.clip = clip;
        _audioBus = bus;
        _staticVolume = volume;
        UpdateVolume();
        _source.minDistance = 1000;
        // When paused before creation, the source is made but not started; a later Pause(false)
        // starts it.
        if(_paused == false) _source.Play();
    }
	
	public void StopSound()
    {
        _disabledDestroyedOrStopped = true;
        if(_source != null) _source.Stop();
    }

    bool _paused = false;
    public void Pause(bool isPaused)
    {
        // Repeating the current state does nothing, so it does not restart playback.
        if(_paused != isPaused)
        {
            _paused = isPaused;
            if(_source != null)
            {
                if(isPaused) _source.Pause();
                else _source.Play();
            }
        }
    }    

    public bool IsPaused { get { return _paused; } }
    
    public bool HasEnded
    {
        get 
        {        
            if(_disabledDestroyedOrStopped) return true;

            // A paused sound or one with no source yet is not ended; otherwise it has ended once
            // the source stops playing.
            if(!_paused && _source != null)
            {
                if(_source.isPlaying) return false;

                return true;
            }

            return false;
        }
    }

    public void OnDisable()
	{
        _disabledDestroyedOrStopped = true;
    }

    public void OnDestroy()
    {
        _disabledDestroyedOrStopped = true;
    }

    static bool _isAudioPaused = false;
    public static bool IsAudioPaused
    {
        get
        {
            return _isAudioPaused;
        }
        
        set
        {
            _isAudioPaused = value;
            // GameManager.Instance must exist whenever this is set.
            GameManager.Instance.PauseOrResumeAllSoundObjects(_isAudioPaused);
        }
    }
}
}
