/*
 * Plays music clips back to back through the game's one-shot sound call. Tick, called from
 * outside, starts the next clip whenever IsPlaying is set and no clip is active or the current one
 * has ended. Clips come from a shuffled queue that is refilled from MusicConfig once it is empty,
 * so each clip plays once per pass.
 */
using System.Collections.Generic;
using UnityEngine;
using IxveVel.Public.DataModel; 
using IxveVel.Public;

namespace IxveVel.InternalGameCode
{
public class MusicManager
{
    SoundObject _musicGameObject;
    bool _autoPlayNext = true;

    public bool IsPlaying { get; set; }

    void PlayInternal(string resourcePath)
    {
        _musicGameObject = GameManager.Instance.PlayOneShotSound(resourcePath, AudioBus.Music);
    }

    List<string> _possibleClips = new List<string>();
    
    string PickNextClip()
    {
        if(_possibleClips.Count == 0)
        {
            // no more left to play? refill the list
            var list = MusicConfig.GetMusicAudioClips();
            // Taking random elements out one at a time shuffles the list into the queue.
            while(list.Count > 0)
            {
                var clip = Rnd.PickRandomElement(list);
                list.Remove(clip);
                _possibleClips.Add(clip);
            }
        }
        string clipToPlay = null;
        // If MusicConfig returns no clips, null is passed on to PlayInternal.
        if(_possibleClips.Count > 0)
        {
            clipToPlay = _possibleClips[0];
            _possibleClips.RemoveAt(0);
        }
        return clipToPlay;
    }

    void PlayNext()
    {
        PlayInternal(PickNextClip());
    }

    // called from external code when the entire song needs to start playing after having been stopped
    public void ForceStopCurrentSong()
    {
        if(_musicGameObject != null)
        {
            _musicGameObject.StopSound();
            // Clearing the reference lets the next Tick start a new clip while IsPlaying is set.
            _musicGameObject = null;
        }
    }
    
    public void Tick()
    {
        if(IsPlaying && _autoPlayNext)
        {
            if(_musicGameObject == null || _musicGameObject.HasEnded)
            {
                PlayNext();
            }
        }
    }
}
}
