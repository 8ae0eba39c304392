/*
 * Modal popup component that Show attaches to the HUD root. It draws a centred window with a
 * word-wrapped message and one button per option. Clicking an option runs its action and closes
 * the popup. Return runs the default options and Escape runs the cancel options, and both then
 * close it. Closing releases the modal state opened in OpenPopup and destroys the component.
 */
using IxveVel.Public;
using UnityEngine;
using IxveVel.InternalGameCode.Utils;

namespace IxveVel.InternalGameCode
{
public class SimplePopup : MonoBehaviour
{
    UntranslatedText _title;
    UntranslatedText _message;
    DialogOption[] _options;

    int _id;
    int _width;
    int _height;
    Rect _windowRect;

    public static void Show(UntranslatedText title, UntranslatedText message, int id, int width, int height, params DialogOption[] options)
    {
        SimplePopup popup = HUDGeneral.RootGameObject.AddComponent<SimplePopup>();
        popup.OpenPopup(title, message, id, width, height, options);
    }

    protected void OpenPopup(UntranslatedText title, UntranslatedText message, int id, int width, int height, params DialogOption[] options)
    {
        _title = title;
        _message = message;
        _options = options;
        _id = id;
        _width = width;
        _height = height;

        _windowRect = new Rect(0, 0, _width, _height);
        CenterWindowRect();

        // Paired with CloseModalWindow in ClosePopup, which runs on every close path.
        HUDGeneral.OpenModalWindow("SimplePopup::OpenPopup");
    }


    public void ClosePopup()
    {
        HUDGeneral.CloseModalWindow("SimplePopup::ClosePopup");
        Destroy(this);
    }

    /// <summary>
    /// Runs every option that is default, enabled and has an action, so several defaults all fire.
    /// </summary>
    private void PerformDefaultOption()
    {
        foreach (var option in _options)
        {
            if (option.IsDefault && !option.IsDisabled && option.Action != null)
            {
                option.Action();
            }
        }
    }

    /// <summary>
    /// Unlike the default path, cancel options run even when disabled.
    /// </summary>
    private void PerformCancelOption()
    {
        foreach (var option in _options)
        {
            if (option.IsCancel && option.Action != null)
            {
                option.Action();
            }
        }
    }

    private void Update()
    {
        using (new StaticProfileTimer("SimplePopup_Update"))
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                PerformDefaultOption();
                ClosePopup();
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PerformCancelOption();
                ClosePopup();
            }
        }
    }

    void LayoutPopupWindow(int windowId)
    {
        var wordWrapStyle = new GUIStyle(GUI.skin.label);
        wordWrapStyle.wordWrap = true;
        wordWrapStyle.alignment = TextAnchor.MiddleCenter;

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        if (_message != null)
        {
            // A width of 0 leaves the message without a maximum width.
            if (_width != 0)
            {
                GUILayout.Label(_message.Translate(), wordWrapStyle, GUILayout.MaxWidth(_width));
            }
            else
            {
                GUILayout.Label(_message.Translate(), wordWrapStyle);
            }
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        foreach (DialogOption option in _options)
        {
            // A disabled option is drawn greyed out. The reset after each button keeps the
            // disabled state from spreading to the next option.
            if (option.IsDisabled)
            {
                GUI.enabled = false;
            }

            if (GUILayout.Button(option.Caption.Translate()))
            {
                if (option.Action != null)
                {
                    option.Action();
                }
                else
                {
                    DebugUtils.LogWarning(string.Format("SimplePopup with title={0} without action!", _title));
                }
                ClosePopup();
            }
            GUI.enabled = true;
        }


        GUILayout.EndVertical();
    }

    void CenterWindowRect()
    {
        // Example: a 1920-wide screen and a 400-wide window give x = 760.
        _windowRect.x = (Screen.width - _windowRect.width) / 2;
        _windowRect.y = (Screen.height - _windowRect.height) / 2;
    }

    /// <summary>
    /// Draws at GUI.depth 1 with the custom skin. The window is re-centred after each layout, so
    /// any drag or size change from the window call snaps back to the centre. FocusWindow keeps it
    /// focused every frame.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = HUDGeneral.CustomSkin;
        GUI.depth = 1;
        _windowRect = GUILayout.Window(_id, _windowRect, LayoutPopupWindow, _title.Translate());

        CenterWindowRect();

        GUI.FocusWindow(_id);
    }
}
}
