/*
 * Central static state and helpers for the HUD. It provides scoped GUI colour changes, a lazily
 * loaded skin and textures, screen-relative rectangle math, and a modal-window counter that other
 * code reads to block map input. It also holds rules deciding when the base HUD and the end-turn
 * button show. As a component, its Update turns Enter/Space and mouse input into end-turn and
 * selection-box calls on GameManager and keeps the dashboard open or closed to match
 * IsBaseHUDVisible. Its OnGUI draws the selection box.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
	/// <summary>
	/// Use inside a using block: the constructor swaps GUI.color and Dispose restores the saved
	/// value, so nested scopes unwind in reverse order.
	/// </summary>
	public class GUIColorScope : System.IDisposable
	{
		private Color _previousColor;

		public GUIColorScope(Color newColor)
		{
			_previousColor = GUI.color;
			GUI.color = newColor;
		}

		public void Dispose()
		{
			GUI.color = _previousColor;
		}
	}

	public class GUIAlphaScope : System.IDisposable
	{
		private Color _previousColor;

		/// <summary>
		/// Changes only the current colour's alpha, using the dimmed multiplier GameManager gives
		/// for the room, and restores the previous colour on Dispose.
		/// </summary>
		public GUIAlphaScope(HotspotInternal room)
		{
			_previousColor = GUI.color;
			Color newColor = _previousColor;
			newColor = Utils.ColorUtils.ProcessAlphaMultiplier(newColor, GameManager.Instance.GetDimmedAlphaMultiplierForRoom(room));
			GUI.color = newColor;
		}

		public void Dispose()
		{
			GUI.color = _previousColor;
		}
	}

	public class HUDGeneral : MonoBehaviour
	{
		/// <summary>
		/// In Unity IMGUI, lower depth draws on top, so debug-top overlays sit above popups and fog
		/// of war is drawn beneath everything listed.
		/// </summary>
		public enum GuiDepths
		{
			GUI_DEPTH_DEBUG_TOP = 0,
			GUI_DEPTH_POPUP = 1,
			GUI_DEPTH_ROOM_OVERLAYS = 3,
			GUI_DEPTH_DEBUG_UNDER = 10,
			GUI_DEPTH_FOG_OF_WAR = 20,
		}

		//used to prevent a long-click to close a dialog + clicking on the starting map
		private static int _frameLastDialogClosed = -1;
		/// <summary>
		/// A fraction of the screen (0.05 = 5%), not a value out of 100.
		/// </summary>
		public static float DefaultPaddingPercent = 0.05f;

		public static int WindowLeftPadding = 10;
		public static int WindowInnerPadding = 25;
		public static int WindowTitleBoxWidth = 250;
		public static int WindowTitleBoxHeight = 60;
		public static int ExtraHeaderPadding = 100;
		public static int TopPadding = 100;
		public static int BottomPadding = 100;

		private bool _hasInitSteam = false;
		private static GUISkin _customSkin = null;
		private static Texture _blackBackground = null;
		private static Texture _whiteBackground = null;
		/// <summary>
		/// Raised by OpenModalWindow and lowered by CloseModalWindow, and never left below zero.
		/// </summary>
		private static int _modalWindowsCount;
		public static bool DisableMapOverlays = false;

		/// <summary>
		/// Loaded on first access, when the configured font size is written into every style of the
		/// skin. Later changes to the configured size are not applied.
		/// </summary>
		public static GUISkin CustomSkin
		{
			get
			{
				if (_customSkin == null)
				{
					_customSkin = Resources.Load("CustomGUISkin") as GUISkin;
					int size = GeneralConfig.GetFontSize();
					foreach (GUIStyle style in _customSkin)
					{
						style.fontSize = size;
					}
				}
				return _customSkin;
			}
		}

		public static Texture BlackBackground
		{
			get
			{
				if (_blackBackground == null)
				{
					_blackBackground = Resources.Load("BlackBackground") as Texture;
				}
				return _blackBackground;
			}
		}

		public static Texture WhiteBackground
		{
			get
			{
				if (_whiteBackground == null)
				{
					_whiteBackground = Resources.Load("WhiteBackground") as Texture;
				}
				return _whiteBackground;
			}
		}

		public static bool IsModalWindowOpened
		{
			get
			{
				// True while any modal window is counted, for the rest of the frame in which one
				// closed, and while an animation plays.
				return _modalWindowsCount > 0 || _frameLastDialogClosed == Time.frameCount || GameManager.Instance.AnimManager.IsAnimPlaying;
			}
		}

		public static bool IsOnTopOfHotInput
		{
			get
			{
				// A non-zero hotControl means an IMGUI control is currently capturing the mouse.
				return !(GUIUtility.hotControl == 0);
			}
		}

		public static bool IsFreeMouseSelection
		{
			get
			{
				return GameManager.Instance.MouseSelectionMode == MouseSelectionMode.Free;
			}
		}

		public static GameObject RootGameObject { get; set; }
		public static GameObject HUDDashboardGameObject { get; set; }
		public static GameObject BattleScreenGameObject { get; set; }
		public static GameObject CraftingScreenGameObject { get; set; }
		public static GameObject RecruitScreenGameObject { get; set; }
		public static GameObject ReportScreenGameObject { get; set; }
		public static GameObject VictoryScreenGameObject { get; set; }
		public static GameObject DialogScreenGameObject { get; set; }
		public static GameObject CharacterScreenGameObject { get; set; }
		public static GameObject TransitionScreenGameObject { get; set; }
		public static GameObject CharacterSelectionScreenGameObject { get; set; }
		public static GameObject TextTutoRoot { get; set; }
		public static GameObject HUDUIRootDynamicZoom { get; set; }
		public static GameObject HUDUIRootStaticZoom { get; set; }

		public static void OpenModalWindow(string debugStr)
		{
			DebugUtils.LogInfo("OPEN_MODAL: {0}", debugStr);
			// The assertion only warns; a stacked window still raises the count.
			DebugUtils.AssertWarning(_modalWindowsCount == 0, "Opening a modal window on top of another!");
			_modalWindowsCount++;
		}

		public static void CloseModalWindow(string debugStr)
		{
			DebugUtils.LogInfo("CLOSE_MODAL: {0}", debugStr);
			_modalWindowsCount--;
			// The frame stamp is written even when the count underflows and gets clamped.
			_frameLastDialogClosed = Time.frameCount;
			if (_modalWindowsCount < 0)
			{
				Debug.LogWarning("Too many modal windows closed!");
				_modalWindowsCount = 0;
			}
		}

		public static Rect PadRectangle(Rect rect, float padding)
		{
			return PadRectangle(rect, padding, padding);
		}

		public static Rect PadRectangle(Rect rect, float paddingX, float paddingY)
		{
			return new Rect(rect.x + paddingX,
							rect.y + paddingY,
							rect.width - paddingX * 2,
							rect.height - paddingY * 2);
		}

		/// <summary>
		/// All inputs are fractions of the screen. The inset is the same on both axes: the smaller
		/// of width*p and height*p.
		/// </summary>
		public static Rect CreateScreenRect(float leftPercent, float topPercent, float widthPercent, float heightPercent, float innerPaddingPercent)
		{
			float left = Screen.width * leftPercent;
			float top = Screen.height * topPercent;
			float width = Screen.width * widthPercent;
			float height = Screen.height * heightPercent;

			float padX = width * innerPaddingPercent;
			float padY = height * innerPaddingPercent;
			float pad = Mathf.Min(padX, padY);

			left += pad;
			top += pad;
			width -= pad * 2;
			height -= pad * 2;

			return new Rect(left, top, width, height);
		}

		public static Rect TopRightButtonRect
		{
			get
			{
				return CreateScreenRect(0.75f, 0.0f, 0.25f, 1.0f, DefaultPaddingPercent * 2);
			}
		}

		public static Rect BottomRightButtonRect
		{
			get
			{
				// At 1920x1080 with p = 0.1: the base rect is (1440, 864, 480, 216); padX is 48
				// and padY is 21.6, so pad is 21.6, giving (1461.6, 885.6, 436.8, 172.8).
				// DrawButton then anchors buttons into a corner of this area.
				return CreateScreenRect(0.75f, 0.80f, 0.25f, 0.2f, DefaultPaddingPercent * 2);
			}
		}

		public static Rect BottomLeftButtonRect
		{
			get
			{
				return CreateScreenRect(0.0f, 0.80f, 0.12f, 0.2f, DefaultPaddingPercent * 2);
			}
		}

		public static bool IsReturnOrSpaceKeyPressed
		{
			get
			{
				return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space);
			}
		}

		public static bool IsBaseHUDVisible
		{
			get
			{
				if (!GameManager.Instance.GameStarted)
				{
					return false;
				}

				//animation on story update?
				if (GameManager.Instance.AnimManager.IsAnimPlaying)
				{
					return false;
				}

				// The base HUD stays hidden while any of these full-screen UIs is open.
				return (!NGUIBattleScreen.Instance.IsUIOpened) && (!HUDDialogScreen.Instance.IsUIOpened) && (!HUDReportScreen.Instance.IsUIOpened) && (!NGUICharacterScreen.Instance.IsUIOpened) &&
					(!NGUICraftingScreen.Instance.IsUIOpened) && (!NGUIRecruitScreen.Instance.IsUIOpened) && (!NGUIVictoryScreen.Instance.IsUIOpened);
			}
		}

		public static bool IsMenuButtonActive
		{
			get
			{
				// The menu button stays usable on the victory screen even though the base HUD is
				// hidden there.
				if (NGUIVictoryScreen.Instance.IsUIOpened)
				{
					return true;
				}

				return IsEndTurnButtonShowing;
			}
		}

		public static bool IsEndTurnButtonShowing
		{
			get
			{
				return IsBaseHUDVisible && !IsModalWindowOpened && IsFreeMouseSelection && !GameManager.Instance.WaitingForCoroutines();
			}
		}

		public static bool CanEndTurn
		{
			get
			{
				return GameManager.Instance.GameStarted && TutorialManager.EndOfTurnButtonEnabled;
			}
		}

		void Update()
		{
			using (new StaticProfileTimer("HUDGeneral_Update"))
			{
				// A dialog closed by the same Enter/Space press either still counts as open or has
				// stamped this frame, whichever Update runs first, so one press cannot both close
				// a dialog and end the turn.
				if (IsReturnOrSpaceKeyPressed && IsEndTurnButtonShowing && CanEndTurn)
				{
					GameManager.Instance.OnPlayerEndActionPhase();
				}

				// The release check comes before the press check, so a drag always ends when the
				// mouse button comes up.
				if (GameManager.Instance.IsSelectionBox && Input.GetMouseButtonUp(0))
				{
					GameManager.Instance.StopSelectionBoxDrag();
				}

				// A drag starts only during the player action phase while no one is moving and the
				// end-turn button would show.
				if (Input.GetMouseButtonDown(0) && IsEndTurnButtonShowing && GameManager.Instance.PeopleMoving.Count == 0 && GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions && GameManager.Instance.GameStarted)
				{
					GameManager.Instance.StartSelectionBoxDrag();
				}

				// OpenUI and CloseUI are called only when the dashboard's state differs from
				// IsBaseHUDVisible, not on every frame.
				if (NGUIHUDDashboard.Instance.IsInitialized)
				{
					bool showBaseHUD = IsBaseHUDVisible;

					if (!NGUIHUDDashboard.Instance.IsUIOpened && showBaseHUD)
					{
						NGUIHUDDashboard.Instance.OpenUI();
					}
					else if (NGUIHUDDashboard.Instance.IsUIOpened && !showBaseHUD)
					{
						NGUIHUDDashboard.Instance.CloseUI();
					}
				}
			}
		}

		public void OnGUI()
		{
			using (new StaticProfileTimer("HUDGeneral_OnGUI"))
			{
				if (GameManager.Instance.IsSelectionBox)
				{
					Rect mouseSelectRect = GameManager.Instance.GetMouseSelectionRect();
					// A white tint at 0.5 alpha draws the black texture as a half-transparent
					// selection box.
					using (new GUIColorScope(new Color(1, 1, 1, 0.5f)))
					{
						GUI.DrawTexture(mouseSelectRect, BlackBackground);
					}
				}
			}
		}

		private void DeprecatedSteamStuff()
		{
			UISet set = GeneralConfig.GetUISetToUse();

			if (GeneralConfig.DisplaySteam && !_hasInitSteam)
			{
				_hasInitSteam = true;
				FixParticlesCameraOrthoSize();
				AttachSteamParticleSystemAtScreenPosition(set.TopBarRectangleTutorial.x + set.TopBarRectangleTutorial.width - 5, -18);
				AttachSteamParticleSystemAtScreenPosition(set.TopBarRectangleTutorial.x + set.TopBarRectangleTutorial.width - 16, -45);
			}

			FixParticlesCameraOrthoSize();
		}

		private void FixParticlesCameraOrthoSize()
		{
			if (_hasInitSteam)
			{
				CameraControls.ParticlesCamera.orthographicSize = Screen.height / 480.0f * 5;
			}
		}

		private void AttachSteamParticleSystemAtScreenPosition(float x, float y)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("SteamParticleSystemV1", typeof(GameObject)));
			obj.layer = 8;
			obj.transform.rotation = Quaternion.Euler(0.3138944f, 87.9314f, 190.1364f);
			ParticleSystem ps = obj.GetComponent<ParticleSystem>();

			StartCoroutine(psTrigger(ps, x, y));
		}

		private System.Collections.IEnumerator psTrigger(ParticleSystem ps, float x, float y)
		{
			while (true)
			{
				Vector3 screenPosition = new Vector3(x, Screen.height + y, 0);
				Vector3 worldPosition = CameraControls.ParticlesCamera.ScreenToWorldPoint(screenPosition);
				ps.gameObject.transform.position = new Vector3(worldPosition.x, worldPosition.y, 1);
				ps.startSize = 0.5f;
				ps.Play();
				yield return new WaitForSeconds(Random.Range(0.1f, 1.5f));
				ps.Stop();
				yield return new WaitForSeconds(Random.Range(0.2f, 4.0f));
			}
		}
	}
}
