/*
 * Keeps its button interactable only while a game is started. Start disables the button, and
 * Update polls every frame, changing the flag only on a transition.
 */
using UnityEngine;
using UnityEngine.UI;
using IxveVel.InternalGameCode;

public class SaveButtonEnabler : MonoBehaviour
{
    private Button _button;
	// Use this for initialization
	void Start ()
	{
	    _button = GetComponent<Button>();
	    _button.interactable = false;
	}
	
	// Update is called once per frame
	void Update () {

	    if (_button.interactable == false && GameManager.Instance.GameStarted)
	    {
	        _button.interactable = true;
	    }
        else if (_button.interactable == true && !GameManager.Instance.GameStarted)
	    {
	        _button.interactable = false;
        }
	}
}
