/*
 * Owns the main menu's panels. Start finds each panel by its scene path and hides all of them
 * except the main menu. ReplaceMenu then swaps which panel is visible and records the visible one
 * in CurrentMenu. The credits panel is handled differently: it runs a CreditsRoll component that
 * calls back to show the previous menu again. MainMenuUiFunctions reads these fields to open the
 * map, difficulty and overwrite panels.
 */
using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class MenuManager : MonoBehaviour
{
    public GameObject CurrentMenu;
    public GameObject modalPanelOverwrite;
    public GameObject modalPanelDelete;
    public GameObject modalPanelRestart;
    public GameObject panelMapPicker;
    public GameObject panelDifficultyPicker;
    public GameObject panelOptions;
    public GameObject panelMainMenu;
    private GameObject _resolutionButton;        

    private float time;
    public float fadeInDelay = 1.333f;

    // Use this for initialization
    public void Start ()
    {
        // Each panel is looked up before it is hidden, because GameObject.Find only finds active
        // objects. Hiding a panel first would make its later lookup return null.
        modalPanelRestart = GameObject.Find("Canvas/Modal Panel RestartMap");
        modalPanelRestart.SetActive(false);
        panelDifficultyPicker = GameObject.Find("Canvas/Panel UI/Panel Difficulty Settings");
        panelDifficultyPicker.SetActive(false);
        panelMapPicker = GameObject.Find("Canvas/Panel UI/Panel Map Picker");
        panelMapPicker.SetActive(false);
        modalPanelOverwrite = GameObject.Find("Canvas/Modal Panel Overwrite");        
        modalPanelOverwrite.SetActive(false);
        modalPanelDelete = GameObject.Find("Canvas/Modal Panel Delete"); 
        modalPanelDelete.SetActive(false);

        _resolutionButton = GameObject.Find("Canvas/Panel Options/Panel Resolution/Resolution Selector");
        _resolutionButton.transform.FindChild("Text").GetComponent<Text>().text = string.Format("{0} x {1}", Screen.width, Screen.height);

        panelMainMenu = GameObject.Find("Canvas/Panel UI/Panel Main Menu");        
        panelOptions = GameObject.Find("Canvas/Panel Options");
        panelOptions.SetActive(false);
    }

    /// <summary>
    /// Callback handed to CreditsRoll. When the credits began, CurrentMenu was hidden but not
    /// replaced, so this shows that same menu again.
    /// </summary>
    private void ResumeFromCredits()
    {
        CurrentMenu.SetActive(true);
    }
	
    // Menu navigation logic
    public void ReplaceMenu(GameObject menu)
    {
        GameState.Instance.PlaySoundFX(SoundsConfig.MainMenuButtonClick());
        if (menu.name == "PanelCredits")
        {
            CreditsRoll toAdd = HUDGeneral.RootGameObject.AddComponent<CreditsRoll>();
            toAdd.Setup(ResumeFromCredits);

            CurrentMenu.SetActive(false);
        }
        else
        {
            // This null check lets the first swap run when no menu has been recorded yet.
            if (CurrentMenu != null)
            {
                CurrentMenu.SetActive(false);
            }
            CurrentMenu = menu;
            CurrentMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Close the selectect panel (used for mudal panels)
    /// </summary>
    public void CloseModalPanel(GameObject panel)
    {
        panel.SetActive(false);
    }

    public void OpenModalPanel(GameObject panel)
    {
        panel.SetActive(true);
    }
        
    /// <summary>
    /// Rewrites the label in the same format Start uses, e.g. "1920 x 1080". ResolutionSetter calls
    /// it after a resolution is picked.
    /// </summary>
    public void UpdateResolutionNameTag()
    {
        _resolutionButton.transform.FindChild("Text").GetComponent<Text>().text = string.Format("{0} x {1}", Screen.width, Screen.height);          
    }

    public void SavePlayerConfigData()
    {  
        GameManager.Instance.SavePlayerConfigData();
    }
}
