/*
 * On start, fills the attached Text with a credits string that is looked up by key and translated.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsText : MonoBehaviour
{
    private void Start()
    {
        Text text = GetComponent<Text>();
        text.text = IxveVel.Public.Text.Get("HighlandsCredits").Translate();
    }

    private void Update()
    {
    }
}
