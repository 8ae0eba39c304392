/*
 * Plays main-menu sounds through GameState: a hover sound on mouse enter, and a click sound from
 * PlayClickSound.
 */
using IxveVel.Public;
using UnityEngine;

public class PlaySoundOnHoverInMainMenu : MonoBehaviour
{
    public void OnMouseEnter()
    {        
        GameState.Instance.PlaySoundFX(SoundsConfig.MainMenuButtonHover());
    }    

    public void PlayClickSound()
    {       
        GameState.Instance.PlaySoundFX(SoundsConfig.MainMenuButtonClick());       
    }
}
