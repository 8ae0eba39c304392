/*
 * Drives the three volume sliders. Music and sound levels are kept as fractions of master in
 * unmodifiedMusicVolume and unmodifiedSoundVolume. The values written to GeneralConfig are master
 * times those fractions, so moving master scales both. Slider values are percentages and are
 * divided by 100 when read. Each change updates GeneralConfig and the percent labels.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class SoundManager : MonoBehaviour
{
    private float unmodifiedMusicVolume;
    private float unmodifiedSoundVolume;
    private Slider _masterSlider;
    private Slider _musicSlider;
    private Slider _soundSlider;

    // Use this for initialization
    private void Start ()
	{	    
	    // Recovers each fraction from the stored product. For example, master 0.5 with music 0.25
	    // gives 0.5, so the music slider reads 50. A master of 0 leaves the ratio undefined, so
	    // the fraction falls back to 1.
	    unmodifiedMusicVolume = GeneralConfig.MasterVolume > 0 ? GeneralConfig.MusicVolume/ GeneralConfig.MasterVolume : 1f;
	    unmodifiedSoundVolume = GeneralConfig.MasterVolume > 0 ? GeneralConfig.SoundFXVolume / GeneralConfig.MasterVolume : 1f;

	    _masterSlider = GameObject.Find("Canvas/Panel Options/Sound Sliders/MasterVolumeGroup/Slider").GetComponent<Slider>();
	    _musicSlider = GameObject.Find("Canvas/Panel Options/Sound Sliders/MusicVolumeGroup/Slider").GetComponent<Slider>();
	    _soundSlider = GameObject.Find("Canvas/Panel Options/Sound Sliders/SoundVolumeGroup/Slider").GetComponent<Slider>();
	    
	    _musicSlider.value = unmodifiedMusicVolume * 100;
        _soundSlider.value = unmodifiedSoundVolume * 100;
	    _masterSlider.value = GeneralConfig.MasterVolume * 100;
        UpdateDisplayValues();
	}

    /// <summary>
    /// Recomputes both stored volumes from master and the two fractions, so it must run after any
    /// change to master or to either fraction.
    /// </summary>
    private void UpdateVolume()
    {
        GeneralConfig.SoundFXVolume = GeneralConfig.MasterVolume * unmodifiedSoundVolume;
        GeneralConfig.MusicVolume = GeneralConfig.MasterVolume * unmodifiedMusicVolume;
    }    

    private void UpdateDisplayValues()
    {
        _masterSlider.transform.parent.FindChild("DisplayValue").GetComponent<Text>().text = _masterSlider.value.ToString() + "%";
        _musicSlider.transform.parent.FindChild("DisplayValue").GetComponent<Text>().text = _musicSlider.value.ToString() + "%";
        _soundSlider.transform.parent.FindChild("DisplayValue").GetComponent<Text>().text = _soundSlider.value.ToString() + "%";        
    }

    public void ChangeMasterVolume()
    {
        if (_masterSlider != null)
        {
            GeneralConfig.MasterVolume = _masterSlider.value / 100;
            // The overload sets master again to the same value and also refreshes the labels.
            ChangeMasterVolume(GeneralConfig.MasterVolume);
            UpdateVolume();
            // Plays a hover sound at the new level, but only while no game has ever started.
            if(GameManager.Instance.GameNeverStarted)
                GameManager.Instance.PlayOneShotSound(SoundsConfig.MainMenuButtonHover());
            ResetMusic();
        }
    }

    private void ChangeMasterVolume(float newMasterVolume)
    {
        GeneralConfig.MasterVolume = newMasterVolume;
        UpdateVolume();
        UpdateDisplayValues();        
    }

    public void ChangeMusicVolume()
    {
        if (_musicSlider != null)
        {
            unmodifiedMusicVolume = _musicSlider.value/100;
            ChangeMusicVolume(unmodifiedMusicVolume);
        }
    }

    private void ChangeMusicVolume(float newVolume)
    {
        // UpdateVolume, called next, writes this same product again, together with the sound
        // volume.
        GeneralConfig.MusicVolume = newVolume * GeneralConfig.MasterVolume;
        UpdateVolume();  
        UpdateDisplayValues();
        ResetMusic();
    }

    void ResetMusic()
    {
        // Before any game has started, the intro song's AudioSource volume is set directly.
        // GameManager's sound objects are updated only when GameManager.IsInstantiated is true.
        if(GameManager.Instance.GameNeverStarted)
        {
            var songObject = GameObject.Find("IntroSong");
            var songAudio = songObject.GetComponent<AudioSource>();
            if(songAudio != null)
            {
                songAudio.volume = GeneralConfig.MusicVolume;
            }
        }
        if(GameManager.IsInstantiated)
        {
            GameManager.Instance.UpdateAllSoundObjectsVolumes();
        }
    }

    public void ChangeSoundVolume()
    {
        if (_soundSlider != null)
        {
            unmodifiedSoundVolume = _soundSlider.value/100;
            ChangeSoundVolume(unmodifiedSoundVolume);
        }
    }

    private void ChangeSoundVolume(float newVolume)
    {
        GeneralConfig.SoundFXVolume = newVolume * GeneralConfig.MasterVolume;
        UpdateVolume();
        UpdateDisplayValues();
        // Plays a sample sound at the new level each time the sound slider moves.
        GameManager.Instance.PlayOneShotSound(SoundsConfig.MainMenuButtonHover());
    }
}
