using UnityEngine;

// Attached to the vector at the middle of the screen
// Will keep the vector centered on the screen with a fixed scale
public class CenterScript : MonoBehaviour {

  public void Update() {
    float factorX = 12;
    float factorY = 12;

    SpriteRenderer sprite = GetComponent<SpriteRenderer>();
    if (sprite != null) {
      // Recomputed every frame, so the sprite stays centered through camera moves and resizes. Z
      // is forced to 0.
      Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height / 2f));
      pos.z = 0;
      gameObject.transform.position = pos;
      gameObject.transform.localScale = new Vector3(factorX, factorY, 1);
    }
  }
}
