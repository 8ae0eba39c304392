/*
 * Builds one button under menuPanel for each resolution the screen reports. Clicking a button
 * applies that size with the current full-screen flag, hides the list and refreshes MenuManager's
 * label. ToggleFullScreenMode flips the stored flag and reapplies the current size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionSetter : MonoBehaviour
{

    public GameObject buttonPrefab;
    public Transform menuPanel;

    Resolution[] resolutions;

    private GameObject _resolutionButton;
    private GameObject _menuManager;
    private Image _checkmark;

    void Start()
    {
        resolutions = Screen.resolutions;
        _menuManager = GameObject.Find("Menu Manager");
        _checkmark = transform.parent.FindChild("Canvas/Panel Options/Panel Resolution/FullScreenToggle/Checkmark").GetComponent<Image>();
        _checkmark.enabled = GeneralConfig.IsFullScreen;

        for (int i = 0; i < resolutions.Length; i++)
        {
            GameObject button = (GameObject)Instantiate(buttonPrefab);

            button.GetComponentInChildren<Text>().text = ResToString(resolutions[i]);

            // Each lambda captures its own copy of i. The loop variable itself is shared, so
            // capturing it would give every button its final value, resolutions.Length.
            int index = i;
            button.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetResolution(index);
                menuPanel.gameObject.SetActive(false);
                _menuManager.GetComponent<MenuManager>().UpdateResolutionNameTag();
            });

            button.transform.SetParent(menuPanel.transform);
        }
    }

    public void ToggleFullScreenMode()
    {
        GeneralConfig.IsFullScreen = !GeneralConfig.IsFullScreen;
        _checkmark.enabled = GeneralConfig.IsFullScreen;
        // Keeps the present width and height and changes only the full-screen mode.
        Screen.SetResolution(Screen.width, Screen.height, GeneralConfig.IsFullScreen);
    }

    void SetResolution(int index)
    {
        Screen.SetResolution(resolutions[index].width, resolutions[index].height, GeneralConfig.IsFullScreen);
    }

    string ResToString(Resolution res)
    {        
        return string.Format("{0} x {1}", res.width, res.height);
    }
}
