/*
 * Handles per-frame input and draws the game's cursor. Update cancels a pending mouse selection on
 * Escape, runs quick save on F5 and quick load on F9, and refits the main camera through
 * OnScreenResize when the window size changes. OnGUI calls UpdateCursor to draw either the face of
 * the first dragged character or a target icon tinted by the selection mode, and hides every
 * cursor when the HUD is hidden or a full-screen video plays.
 */
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class InputManagerAndCursor : MonoBehaviour
    {
        private Texture _targetCursor;
        private Texture _peopleCursor;
        private Texture2D _gameCursor;
        private Vector2 cursorSize = new Vector2(48, 48);
        /// <summary>
        /// A zero width means no size has been recorded yet, so Update stores the first size it
        /// sees without treating it as a resize.
        /// </summary>
        public Coord _lastScreenSize = new Coord(0, 0);

        public void Start()
        {

        }

        public void Update()
        {
            // Escape cancels only while a targeting mode is active; in Free mode the key is
            // ignored here.
            if (GameManager.Instance.MouseSelectionMode != MouseSelectionMode.Free && Input.GetKeyDown(KeyCode.Escape))
            {
                GameManager.Instance.CancelMouseSelection();
            }

            //If there's no saved screen size then don't run this stuff.
            if (_lastScreenSize.x != 0)
            {
                // Check if the size of the screen has been changed
                if (_lastScreenSize.x != Screen.width || _lastScreenSize.y != Screen.height)
                {
                    OnScreenResize();
                    _lastScreenSize = new Coord(Screen.width, Screen.height);
                }
            }
            else
            {
                _lastScreenSize = new Coord(Screen.width, Screen.height);
            }

            // Quick save
            if (Input.GetKeyDown(KeyCode.F5)
                && GameManager.Instance.GameStarted
                && NGUIHUDDashboard.Instance.IsUIOpened)
            {
                // F5 and F9 act only when the game has started and the dashboard UI is opened.
                QuickSave();
            }
            // Quick load
            if (Input.GetKeyDown(KeyCode.F9)
                && GameManager.Instance.GameStarted
                && NGUIHUDDashboard.Instance.IsUIOpened)
            {
                MainMenuUiFunctions.LoadQuickSave();
            }
        }

        // savegame to file
        private void QuickSave()
        {
            // The confirmation goes through the story dialog queue rather than showing at once;
            // the save is written in the same call.
            ReportDialogScreen quickSaveConfirm = new ReportDialogScreen(Text.Get("QuickSaveText"));
            GameState.Instance.QueueStoryDialog(quickSaveConfirm);
            GameManager.Instance.Serializer.QuickSaveGame();
        }

        /// <summary>
        /// Acts only while the main menu UI is shown and an object tagged TitleBackgroundBox
        /// exists. The camera is centered on that sprite, its height fills the view, and the aspect
        /// is forced to the sprite's own. For a sprite 19.2 by 10.8 units, orthographicSize becomes
        /// 5.4 and aspect about 1.78, whatever the window's proportions.
        /// </summary>
        public static void OnScreenResize()
        {
            //We need a way to resize the game scene so it will show properly when resizing the application manually.
            //Starting with the main menu scene background image since it's the one that has huge black bars if we don't resize the camera accordingly.
            if (GameManager.Instance.ShouldShowMainMenuUI)
            {
                GameObject titleBackgroundBox = GameObject.FindGameObjectWithTag("TitleBackgroundBox");
                if (titleBackgroundBox != null)
                {
                    SpriteRenderer sr = titleBackgroundBox.GetComponent<SpriteRenderer>();
                    Camera.main.transform.position = new Vector3(sr.bounds.center.x, sr.bounds.center.y, Camera.main.transform.position.z);
                    Camera.main.orthographicSize = sr.bounds.size.y / 2;
                    Camera.main.aspect = sr.bounds.size.x / sr.bounds.size.y;
                }
            }
        }

        /// <summary>
        /// Runs from OnGUI, so it draws with the immediate-mode GUI. Moving people take priority
        /// over targeting mode. In both cases the system cursor is hidden and a 48 by 48 texture is
        /// drawn centered on the mouse.
        /// </summary>
        private void UpdateCursor()
        {
            bool showSystemCursor = true;

            List<ICharacterState> movingPeople = GameManager.Instance.PeopleMoving;
            int movingPeopleCount = movingPeople.Count;
            if (movingPeopleCount > 0)
            {
                Screen.showCursor = false;
                showSystemCursor = false;
                // The face is captured once per drag and stays the first mover's face. It is
                // cleared only when the system cursor comes back.
                if (_peopleCursor == null)
                {
                    _peopleCursor = movingPeople[0].FaceTexture;
                }

                // Input.mousePosition counts y from the bottom and GUI counts from the top, hence
                // the flip; half the size is subtracted to center the texture. A mouse at (100,
                // 700) on a 1080-high screen gives a rect at (76, 356).
                Rect MouseRect = new Rect(Input.mousePosition.x - cursorSize.x / 2,
                                         Screen.height - Input.mousePosition.y - cursorSize.y / 2,
                                         cursorSize.x,
                                         cursorSize.y);

                GUI.DrawTexture(MouseRect, _peopleCursor, ScaleMode.ScaleToFit);

                if (movingPeopleCount > 1)
                {
                    GUI.Label(MouseRect, String.Format("<size=35><color=yellow><b>x{0}</b></color></size>", movingPeopleCount));
                }
            }
            else if (GameManager.Instance.MouseSelectionMode != MouseSelectionMode.Free)
            {
                Screen.showCursor = false;
                showSystemCursor = false;
                if (_targetCursor == null)
                {
                    _targetCursor = Resources.Load<Texture>("TargetCursor");
                }

                Rect MouseRect = new Rect(Input.mousePosition.x - cursorSize.x / 2,
                                         Screen.height - Input.mousePosition.y - cursorSize.y / 2,
                                         cursorSize.x,
                                         cursorSize.y);

                // GUI.color affects every later GUI draw, so it is saved here and restored after
                // the cursor is drawn.
                Color originalColor = GUI.color;
                bool isCursorRed = false;
                // The cursor turns red in TargetPoint mode. In TargetRoom mode it turns red only
                // when the room under the cursor passes IsValidRoomSelection.
                if (GameManager.Instance.MouseSelectionMode == MouseSelectionMode.TargetPoint)
                {
                    isCursorRed = true;
                }
                else if (GameManager.Instance.MouseSelectionMode == MouseSelectionMode.TargetRoom)
                {
                    var room = MouseHitDetection.FindRoomUnderCursor();
                    if (room != null && GameManager.Instance.IsValidRoomSelection(room))
                    {
                        isCursorRed = true;
                    }
                }

                if (isCursorRed)
                {
                    GUI.color = Color.red;
                }
                GUI.DrawTexture(MouseRect, _targetCursor, ScaleMode.ScaleToFit);
                GUI.color = originalColor;
            }
            
            // Reached only when no custom cursor was drawn; clearing the cached face lets the next
            // drag pick up its own first mover.
            if (showSystemCursor)
            {
                Screen.showCursor = true;
                _peopleCursor = null;
            }
        }

        public void OnGUI()
        {
            if (DebugCommands.HideHUD == false && FullScreenVideoPlayer.Playing == false)
            {
                UpdateCursor();
            }
            else
            {
                Screen.showCursor = false;
            }
        }
    }

}
