using IxveVel.InternalGameCode;
using IxveVel.Public;
using UnityEngine;

// Attached to selected game objects
// Will trigger an action that will :
// - save the position & zoom of the camera
// - zoom onto the selected object
// - wait for an onClick action, once pressed, will restore the zoom and the position of the camera
public class TutoScript : MonoBehaviour {

  public string TutorialText;
  public float Size = 74;

  // To trigger a pressure on the button
  public void Trigger(string buttonText) {

    // save informations before zoom
    Vector2 oldPosition = GameManager.Instance.CameraPosition;
    // These are overwritten in SpecialStartAction; the closure shares them, so the end action
    // restores the camera as it was when the dialog started.
    float oldSize = GameManager.Instance.CameraOrthoSize;

    // Create a forced dialog to get the button feedback
    DialogScreen dialog = new DialogScreen(UntranslatedText.CreateFakeText(TutorialText));
    dialog.ForceStop = true;
    dialog.VeilBackground = false;
    dialog.Options = new DialogOption[]{
      new DialogOption(){Caption = UntranslatedText.CreateFakeText(buttonText)}
    };
    dialog.SpecialStartAction = () => {
      // Stopped before capturing so the saved values and the new zoom are not moved by a running
      // transition.
      GameState.Instance.StopZoomTransitions();
      oldPosition = GameManager.Instance.CameraPosition;
      oldSize = GameManager.Instance.CameraOrthoSize;

      GameManager.Instance.CameraPosition = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
      GameManager.Instance.CameraOrthoSize = Size;
        
      // Hide the other tutorial elements
      foreach(var item in GameObject.FindObjectsOfType<TutoScript>()) {
        // The loop also deactivates this object, so it is re-enabled right after.
        item.gameObject.SetActive(false);
      }

      // Enable this tutorial element only
      gameObject.SetActive(true);
    };
    dialog.SpecialEndAction = () => {
      GameManager.Instance.CameraPosition = oldPosition;
      GameManager.Instance.CameraOrthoSize = oldSize;
      gameObject.SetActive(false);
    };

    GameManager.Instance.QueueStoryDialog(dialog);    // Ask the GameManager (and GameState) to show the option to make this appear

  }
}
