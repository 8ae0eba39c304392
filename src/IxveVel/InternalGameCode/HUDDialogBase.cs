/*
 * Base class for IMGUI modal dialogs driven by Unity's OnGUI and Update callbacks, with subclasses
 * supplying IsShown, OnClose and ZoomToRoom. On each OnGUI pass it applies the shared skin and
 * popup depth. While IsShown is true it opens the dialog once, which registers a modal window with
 * HUDGeneral and can ask GameManager to zoom to rooms, and then it draws the content and buttons.
 * Update handles Escape and Enter/Space only while the dialog is open. ClosePopup undoes the
 * opening steps, and the static helpers size buttons to their content inside HUDGeneral's corner
 * rectangles.
 */
using System.Collections.Generic;
using System.IO;
using IxveVel.InternalGameCode.Utils;
using IxveVel.Public;
using UnityEngine;
using Text = IxveVel.Public.Text;

namespace IxveVel.InternalGameCode
{
	public abstract class HUDDialogBase : MonoBehaviour
	{
		/// <summary>
		/// Set by TryOpenDialog after OnOpen and cleared by ClosePopup; it stops the dialog from
		/// opening twice and gates key handling through IsDialogOpen.
		/// </summary>
		private bool _isShowingDialog;
		protected abstract bool IsShown();
		protected abstract void OnClose();
		protected abstract List<IHotspotState> ZoomToRoom();
		/// <summary>
		/// Handle returned by GameManager.ZoomToRoom; -1 means no zoom was requested, so ClosePopup
		/// skips UnzoomRoom.
		/// </summary>
		private int _currentZoomToRoomHandle = -1;

		//Callback function to open dialog. We can open the dialog (set the style etc.)
		protected virtual void OnOpen()
		{
		}

		protected virtual Vector2 GetZoomToPositionOffsetPercent() { return Vector2.zero; }
		protected virtual bool CloseDialogOnEnterOrSpaceKey { get { return true; } }
		protected virtual UntranslatedText ContinueButtonCaption { get { return Text.Get("ContinueButtonCaption"); } }

		protected virtual bool AutoCloseWhenNotShown()
		{
			return false;
		}

		public virtual Rect WindowOuterRect
		{
			get
			{
				// Left half of the screen at full height, inset on all sides by the smaller of
				// 2.5% of width or height. At 1920x1080: width 960 and height 1080, padX 24 and
				// padY 27, so pad is 24, giving (24, 24, 912, 1032).
				return HUDGeneral.CreateScreenRect(0.0f, 0.0f, 0.5f, 1.0f, HUDGeneral.DefaultPaddingPercent / 2);
			}
		}

		public virtual Rect WindowInnerRect
		{
			get
			{
				Rect r = WindowOuterRect;
				// Insets the outer rect by 10 px on each side.
				return new Rect(r.x + 10, r.y + 10, r.width - 20, r.height - 20);
			}
		}

		public virtual bool ShowCloseButton
		{
			get { return true; }
		}

		protected virtual bool ShouldDestroyScriptAfterClose
		{
			get { return false; }
		}

		protected virtual void EnterKeyAction()
		{
		}

		protected virtual void EscKeyAction()
		{
		}

		private static string CloseTags(string tags)
		{
			return tags.Replace("<", "</");
		}

		private static string GetUnclosedTags(string s)
		{
			List<string> tagsNoOption = new List<string>();
			List<string> tagsAll = new List<string>();

			int startIndex = 0;
			int startTag;
			int endTag;
			while ((startTag = s.IndexOf("<", startIndex)) >= 0 && (endTag = s.IndexOf(">", startTag + 1)) > startTag)
			{
				startIndex = endTag + 1;
				bool isClosingTag = s[startTag + 1] == '/';
				int newEndTagInscrease = isClosingTag ? 1 : 0;
				string tag = s.Substring(startTag + 1 + newEndTagInscrease, endTag - startTag - 1 - newEndTagInscrease);
				string tagNoOption = tag.Split(new char[] { ' ', '=' })[0];

				if (!isClosingTag)
				{
					tagsNoOption.Add(tagNoOption);
					tagsAll.Add(tag);
				}
				else
				{
					for (int i = tagsNoOption.Count - 1; i >= 0; i--)
					{
						if (string.CompareOrdinal(tagsNoOption[i], tagNoOption) == 0)
						{
							tagsNoOption.RemoveAt(i);
							tagsAll.RemoveAt(i);
							break;
						}
					}
				}
			}

			System.Text.StringBuilder tagsStr = new System.Text.StringBuilder();
			foreach (string tag in tagsAll)
			{
				tagsStr.Append("<");
				tagsStr.Append(tag);
				tagsStr.Append(">");
			}

			return tagsStr.ToString();
		}

		public delegate void ButtonClickAction();

		/// <summary>
		/// Offset shifts the button right, so several left buttons can sit side by side if the
		/// caller adds up the widths these helpers return.
		/// </summary>
		public static float DrawBottomLeftButton(GUIContent content, ButtonClickAction action, GUIStyle style, float offset)
		{
			Rect r = HUDGeneral.BottomLeftButtonRect;
			r.x += offset;
			return DrawButton(content, r, true, false, action, style);
		}

		public static float DrawBottomRightButton(GUIContent content, ButtonClickAction action, GUIStyle style)
		{
			return DrawButton(content, HUDGeneral.BottomRightButtonRect, false, false, action, style);
		}

		public static float DrawTopRightButton(GUIContent content, ButtonClickAction action, GUIStyle style)
		{
			return DrawButton(content, HUDGeneral.TopRightButtonRect, false, true, action, style);
		}

		/// <summary>
		/// Fits the button to its content inside r and anchors it to one corner of r (left or
		/// right, top or bottom). The click action runs within the same OnGUI pass. The return
		/// value is the button width, for laying out buttons next to each other.
		/// </summary>
		public static float DrawButton(GUIContent content, Rect r, bool isLeft, bool isTop, ButtonClickAction action, GUIStyle style)
		{
			if (style == null)
			{
				style = GUI.skin.button;
			}

			Vector2 s = style.CalcSize(content);

			// add padding
			s.x += 20;

			// Example: content measures 100x30, so width becomes 120; with isLeft false and r.xMax
			// 1800, xMin becomes 1680 and the button hugs the right edge.
			if (!isLeft)
			{
				r.xMin = r.xMax - s.x;
			}
			else
			{
				r.xMax = r.xMin + s.x;
			}
			if (!isTop)
			{
				r.yMin = r.yMax - s.y;
			}
			else
			{
				r.yMax = r.yMin + s.y;
			}

			if (GUI.Button(r, content, style))
			{
				action();
			}

			return s.x;
		}

		private void ProcessCloseKey()
		{
			if (!IsDialogOpen)
			{
				return;
			}

			// Escape takes priority, so a frame with both Escape and Enter only runs EscKeyAction.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				//Escape was pressed - back
				EscKeyAction();
			}
			else if (HUDGeneral.IsReturnOrSpaceKeyPressed)
			{
				//Enter or space was pressed
				if (ShowCloseButton && CloseDialogOnEnterOrSpaceKey)
				{
					// Enter/Space closes the dialog only when the close button is shown and the
					// subclass allows it; otherwise the key goes to EnterKeyAction.
					ClosePopup();
				}
				else
				{
					EnterKeyAction();
				}
			}
		}

		public virtual void Update()
		{
			using (new StaticProfileTimer("HUDDialogBase_Update"))
			{
				ProcessCloseKey();
			}
		}

		/// <summary>
		/// The flag is cleared first, so IsDialogOpen is already false inside OnClose.
		/// CloseModalWindow stamps the current frame, so HUDGeneral.IsModalWindowOpened stays true
		/// for the rest of the frame and the click or key that closed the dialog is not also
		/// handled by the map.
		/// </summary>
		public void ClosePopup()
		{
			_isShowingDialog = false;
			HUDGeneral.CloseModalWindow(string.Format("({0})HUDDialogBase::ClosePopup", GetType().Name));
			OnClose();

			if (_currentZoomToRoomHandle != -1)
			{
				GameManager.Instance.UnzoomRoom(_currentZoomToRoomHandle);
			}

			if (ShouldDestroyScriptAfterClose)
			{
				Destroy(this);
			}
		}

		public bool IsDialogOpen
		{
			get { return _isShowingDialog; }
		}

		protected GUIStyle GetRichTextLabel()
		{
			// Builds a new style on each call, copied from the current skin's label with rich text
			// turned on.
			return new GUIStyle(GUI.skin.label) { richText = true };
		}

		//Callback function to draw the content:
		protected virtual void OnGUI_DrawContent()
		{
		}

		/// <summary>
		/// The default draws a caption button in the bottom-right corner that calls ClosePopup.
		/// </summary>
		protected virtual void OnGUI_DrawButtons()
		{
			if (ShowCloseButton)
			{
				DrawBottomRightButton(new GUIContent(ContinueButtonCaption.Translate()), ClosePopup, null);
			}
		}

		/// <summary>
		/// Runs on every OnGUI pass while shown but does work only while closed. If rooms must be
		/// zoomed and an earlier zoom is still moving, it returns and retries on a later pass. The
		/// modal window is registered before the zoom and OnOpen, and the open flag is set last.
		/// </summary>
		private void TryOpenDialog()
		{
			if (!_isShowingDialog)
			{
				List<IHotspotState> rooms = ZoomToRoom();
				if (rooms != null && GameManager.Instance.IsInRoomZoomTransition())
				{
					//skip this frame as we're still transitioning from the previous zoom
					return;
				}

				HUDGeneral.OpenModalWindow(string.Format("({0})HUDDialogBase::TryOpenDialog", GetType().Name));

				if (rooms != null)
				{
					DebugUtils.AssertWarning(rooms.Count > 0, "room count should be greater than 1!");
					var zi = new ZoomInfo();
					zi.RoomsToZoom = rooms;
					zi.PositionOffsetPercent = GetZoomToPositionOffsetPercent();

					// Only RoomActionsDialog overrides OnlyPanCamera; other dialogs keep
					// ZoomInfo's own value.
					if (this is RoomActionsDialog)
					{
						zi.OnlyPanCamera = false;
					}

					_currentZoomToRoomHandle = GameManager.Instance.ZoomToRoom(zi);
				}
				OnOpen();
				_isShowingDialog = true;
			}
		}

		public virtual void OnGUI()
		{
			using (new StaticProfileTimer("HUDDialogBase_OnGUI"))
			{
				// GUI.skin and GUI.depth are global IMGUI state shared with other OnGUI scripts,
				// so they are set again on every pass.
				GUI.skin = HUDGeneral.CustomSkin;
				GUI.depth = (int)HUDGeneral.GuiDepths.GUI_DEPTH_POPUP;

				// When IsShown is false nothing is drawn, but the dialog is not closed here; only
				// ClosePopup closes it.
				if (IsShown())
				{
					TryOpenDialog();
					OnGUI_DrawContent();
					OnGUI_DrawButtons();
				}
			}
		}

		protected Sprite TextureToSprite(Texture texture)
		{
			if (texture == null)
			{
				return null;
			}
			// The sprite covers the whole texture, and its pivot is at the bottom-left corner
			// (Vector2.zero).
			return Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
		}
	}
}
