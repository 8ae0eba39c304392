/*
 * Clicking closes the crafting screen through its NGUICraftingScreen singleton.
 */
using IxveVel.InternalGameCode;
using UnityEngine;

public class WorkshopScreenCloseButton : MonoBehaviour {
	void OnClick() {
		NGUICraftingScreen.Instance.CloseUI();
	}
}
