/*
 * A save or load slot button that forwards to MainMenuUiFunctions on the "Menu Manager" object. In
 * save mode it passes the button's label and slot name; otherwise it passes a file name built from
 * the slot name.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class LoadButton : MonoBehaviour
{
    public string lastWriteTime;
    public string saveGameName;
    public bool isSaveMode = true;

    private string buttonName;
    private GameObject menuManager;

    private void Start()
    {
        buttonName = base.GetComponentInChildren<UnityEngine.UI.Text>().text;
        menuManager = GameObject.Find("Menu Manager");
    }

    public void OnClickLoadGameButton()
    {
        if (isSaveMode)
        {
            menuManager.GetComponent<MainMenuUiFunctions>().OnClickSaveGameButton(buttonName, saveGameName);
        }
        else
        {
            // For example, a saveGameName of "slot1" loads "SC.save.slot1.xml".
            menuManager.GetComponent<MainMenuUiFunctions>().OnLoadGame(string.Format("SC.save.{0}.xml", saveGameName));
        }
    }
}
