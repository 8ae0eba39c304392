/*
 * Pans and zooms the game view each frame from touch, mouse and keyboard input, and writes the
 * results to GameManager.Instance.CameraPosition and CameraOrthoSize. It also looks up five scene
 * cameras by GameObject name on first use and caches them in static fields shared by all
 * instances. Update decides whether input is allowed, then UpdateCameraControls applies, in order,
 * a drag, edge or key scrolling, and zoom. Drag state lives in _positionTracked and _lastPosition
 * across frames, and each new drag or scroll position passes through TrimPosition to stay inside
 * the navigable floor rectangle. Any device type other than handheld or desktop throws.
 */
using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode
{
	public class CameraControls : MonoBehaviour
	{
		/// <summary>
		/// True while a drag is in progress; the first frame of a drag only records _lastPosition,
		/// so the view does not jump by the distance from wherever the previous drag ended.
		/// </summary>
		private bool _positionTracked = false;
		private Vector2 _lastPosition;

		/// <summary>
		/// Static caches filled on first access by GameObject.Find; because UnityEngine.Object
		/// overloads ==, a cached camera that has been destroyed compares equal to null and is
		/// looked up again on the next access.
		/// </summary>
		static Camera _mainCamera = null;
		static Camera _particlesCamera = null;
		static Camera _backgroundCamera = null;
		static Camera _uiDynamicZoomCamera = null;
		static Camera _uiStaticZoomCamera = null;

		public static Camera MainCamera
		{
			get
			{
				if (_mainCamera == null)
				{
					_mainCamera = GameObject.Find("Main Camera").camera;
					DebugUtils.Assert(_mainCamera != null, "null main camera!");
				}
				return _mainCamera;
			}
		}

		public static Camera ParticlesCamera
		{
			get
			{
				if (_particlesCamera == null)
				{
					_particlesCamera = GameObject.Find("Particles Camera").camera;
					DebugUtils.Assert(_particlesCamera != null, "null particles camera!");
				}
				return _particlesCamera;
			}
		}

		public static Camera BackgroundCamera
		{
			get
			{
				if (_backgroundCamera == null)
				{
					_backgroundCamera = GameObject.Find("BackgroundCamera").camera;
					DebugUtils.Assert(_backgroundCamera != null, "null background camera!");
				}
				return _backgroundCamera;
			}
		}

		public static Camera UIDynamicZoomCamera
		{
			get
			{
				if (_uiDynamicZoomCamera == null)
				{
					_uiDynamicZoomCamera = GameObject.Find("UIDynamicZoomCamera").camera;
					DebugUtils.Assert(_uiDynamicZoomCamera != null, "null UIDynamicZoomCamera!");
				}
				return _uiDynamicZoomCamera;
			}
		}

		public static Camera UIStaticZoomCamera
		{
			get
			{
				if (_uiStaticZoomCamera == null)
				{
					_uiStaticZoomCamera = GameObject.Find("UIStaticZoomCamera").camera;
					DebugUtils.Assert(_uiStaticZoomCamera != null, "null UIStaticZoomCamera!");
				}
				return _uiStaticZoomCamera;
			}
		}

		void Update()
		{
			using (new StaticProfileTimer("CameraControls_Update"))
			{
				// Input is allowed only with no modal window, no hot input under the pointer and a
				// main camera present; when any of these fails, an open tutorial blocking popup
				// alone decides instead.
				bool canUpdate = (!HUDGeneral.IsModalWindowOpened) &&
					(!HUDGeneral.IsOnTopOfHotInput) &&
					(Camera.main != null);
				if (!canUpdate)
				{
					canUpdate = TutorialManager.IsTutorialBlockingPopupOpened;
				}

				if (canUpdate)
				{
					// Drag
					UpdateCameraControls();
				}
			}
		}

		// This works like this: we always use 1 point. Whenever 2 points are being used we'll indicate to stop using 1 point because the code won't work further
		void UpdateCameraControls()
		{
			Vector2 movement = Vector2.zero;
			bool doMove = false;
			if (SystemInfo.deviceType == DeviceType.Handheld)
			{
				// Only a single touch drags; any other touch count clears tracking, so a pinch is
				// never read as a pan and going back to one finger starts a fresh drag.
				if (Input.touchCount == 1)
				{
					Touch touch = Input.touches[0]; // For drag
					switch (touch.phase)
					{
						case TouchPhase.Began:
						case TouchPhase.Moved:
						case TouchPhase.Stationary:
							if (_positionTracked)
							{
								// Delta since the previous frame in screen pixels, e.g. a touch
								// moving from (100, 200) to (130, 190) gives (30, -10).
								movement = touch.position - _lastPosition;
								doMove = true;
							}
							else
							{
								_positionTracked = true;
							}
							_lastPosition = touch.position;
							break;
						case TouchPhase.Ended:
						case TouchPhase.Canceled:
						default: // Stop dragging
							// On release or cancel the last delta is still applied, then tracking
							// stops; _lastPosition is left as is because the next drag overwrites
							// it before reading it.
							if (_positionTracked)
							{
								movement = touch.position - _lastPosition;
								doMove = true;
								_positionTracked = false;
							}
							break;
					}
				}
				else
				{
					_positionTracked = false;
				}
			}
			else if (SystemInfo.deviceType == DeviceType.Desktop)
			{
				// The right or middle mouse button drags, with the same first-frame rule as touch.
				if (Input.GetMouseButton(1) || Input.GetMouseButton(2))
				{
					Vector2 mousePosition = Input.mousePosition;

					if (_positionTracked)
					{
						movement = mousePosition - _lastPosition;
						doMove = true;
					}
					else
					{
						_positionTracked = true;
					}
					_lastPosition = mousePosition;
				}
				else if (_positionTracked)
				{
					// Button released after a drag: apply the final delta and end tracking.
					Vector2 mousePosition = Input.mousePosition;
					movement = mousePosition - _lastPosition;
					_lastPosition = Vector2.zero;
					doMove = true;
					_positionTracked = false;
				}
			}
			else
			{
				throw new System.Exception(string.Format("Unsupported device: {0}", SystemInfo.deviceType));
			}

			// The pixel delta is subtracted from the camera's own screen point and converted back
			// to world space, so the world follows the pointer at the current ortho size; dragging
			// 30 px right moves the camera left by 30 px worth of world.
			if (doMove)
			{
				// Convert current position to screen position
				Vector3 screenPos = Camera.main.WorldToScreenPoint(GameManager.Instance.CameraPosition);
		
				// Aply move offset on this new screen position
				screenPos += new Vector3(-movement.x, -movement.y, 0.0f);

				// Convert this position to the new world position
				Vector3 newCameraPosition = Camera.main.ScreenToWorldPoint(screenPos);
		
				// Clamp before writing so a drag can never leave the navigable floor.
				newCameraPosition = TrimPosition(newCameraPosition);
				GameManager.Instance.CameraPosition = newCameraPosition;
			}

			// Arrow keys & mouse scrolling
			MoveCameraWithMouseOrArrowKeys();

			// Zoom
			float zoomMovement = 0.0f;
			if (SystemInfo.deviceType == DeviceType.Handheld)
			{
				// Pinch zoom compares the finger gap now with the gap one frame earlier, rebuilt
				// as position minus deltaPosition; fingers going from 100 px to 120 px apart give
				// 20 times CameraZoomSpeed_Touch.
				if (Input.touchCount > 1)
				{
					Touch touch1 = Input.touches[0];
					Touch touch2 = Input.touches[1];
					if (touch1.phase == TouchPhase.Moved ||
						touch2.phase == TouchPhase.Moved)
					{
						Vector2 touch1Position = touch1.position;
						Vector2 touch2Position = touch2.position;

						Vector2 touch1PositionOld = touch1Position - touch1.deltaPosition;
						Vector2 touch2PositionOld = touch2Position - touch2.deltaPosition;

						float touchDeltaMagnitudeOld = (touch1PositionOld - touch2PositionOld).magnitude;
						float touchDeltaMagnitude = (touch1Position - touch2Position).magnitude;

						zoomMovement = (touchDeltaMagnitude - touchDeltaMagnitudeOld) * GeneralConfig.CameraZoomSpeed_Touch;
					}
				}
			}
			else if (SystemInfo.deviceType == DeviceType.Desktop)
			{
				// A wheel step gives a nonzero axis value scaled by CameraZoomSpeed_Mouse; with no
				// scrolling the axis is 0 and nothing changes.
				zoomMovement = Input.GetAxis("Mouse ScrollWheel") * GeneralConfig.CameraZoomSpeed_Mouse;
			}
			else
			{
				throw new System.Exception(string.Format("Unsupported device: {0}", SystemInfo.deviceType));
			}

			if (zoomMovement != 0)
			{
				// Subtracting means a pinch spread or a positive scroll shrinks the orthographic
				// size, which zooms in; no limit is applied here.
				GameManager.Instance.CameraOrthoSize -= zoomMovement;
			}
		}

		/// <summary>
		/// Clamps x and y separately to the navigable floor rectangle and leaves z untouched; with
		/// xMin -50 and xMax 50, an x of 70 becomes 50. Map mode, on when cheat inputs are enabled
		/// or the floor view is not Normal, asks GameManager for the rectangle used in that mode.
		/// </summary>
		Vector3 TrimPosition(Vector3 newPosition)
		{
			bool mapMode = DebugCommands.CheatInputsEnabled || (DebugCommands.ShowFloorLevel != DebugCommands.ShowFloorState.Normal);
			Rect navigableFloorDimensions = GameManager.Instance.GetNavigableFloorDimensions(mapMode);

			if (newPosition.x < navigableFloorDimensions.xMin)
			{
				newPosition.x = navigableFloorDimensions.xMin;
			}
			if (newPosition.x > navigableFloorDimensions.xMax)
			{
				newPosition.x = navigableFloorDimensions.xMax;
			}

			if (newPosition.y < navigableFloorDimensions.yMin)
			{
				newPosition.y = navigableFloorDimensions.yMin;
			}
			if (newPosition.y > navigableFloorDimensions.yMax)
			{
				newPosition.y = navigableFloorDimensions.yMax;
			}
			return newPosition;
		}

		void MoveCameraWithMouseOrArrowKeys()
		{
			// Disable if not in-game
			if (!GameManager.Instance.GameStarted ||
				HUDGeneral.IsModalWindowOpened)
			{
				return;
			}

			// World units per real second; unscaledDeltaTime keeps edge and key scrolling at full
			// speed even when Time.timeScale is reduced or zero, and at 60 fps this is about 2.08
			// units per frame.
			float currentMoveSpeed = 125.0f;

			// Move the view if the mouse cursor hits the edge of the screen
			float MouseScrollRange = 10.0f;
			float pixelsOutsideScrollBounds = 50.0f; // Magic number - might need to change per screen resolution

			// The waypoint is a Vector2, so the position handed to TrimPosition and written back
			// carries a z of 0.
			Vector2 waypoint = GameManager.Instance.CameraPosition;

			bool moveLeft = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);
			bool moveRight = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
			bool moveDown = Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
			bool moveUp = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);

			// To move left, the mouse must be within the bounds of the screen, near the screen's left edge
			if (Input.mousePosition.x < MouseScrollRange || moveLeft)
			{
				// Positions left of the screen (negative x) also pass the edge test, so the view
				// keeps scrolling while the cursor is just outside the window; holding left and
				// right together cancels out.
				waypoint.x -= currentMoveSpeed * Time.unscaledDeltaTime;
			}

			// To move right, the mouse must be within the screen, near the screen's right edge
			if (Screen.width - Input.mousePosition.x < MouseScrollRange || moveRight)
			{
				waypoint.x += currentMoveSpeed * Time.unscaledDeltaTime;
			}

			// To move down, the mouse must be within the screen, near the screen's bottom edge
			if (Input.mousePosition.y < MouseScrollRange || moveDown)
			{
				waypoint.y -= currentMoveSpeed * Time.unscaledDeltaTime;
			}

			// To move up, the mouse must be within the screen, near the screen's top edge
			if (Screen.height - Input.mousePosition.y < MouseScrollRange || moveUp)
			{
				waypoint.y += currentMoveSpeed * Time.unscaledDeltaTime;
			}

			// With no direction key held, a cursor more than pixelsOutsideScrollBounds beyond any
			// window edge suppresses the whole update, which stops off-screen edge scrolling,
			// unless PeopleMoving is non-empty.
			bool mouseMovedToFarAway = false;
			if (!moveLeft && !moveRight && !moveDown && !moveUp)
			{
				if (Input.mousePosition.x < -pixelsOutsideScrollBounds ||
					Input.mousePosition.x > Screen.width + pixelsOutsideScrollBounds ||
					Input.mousePosition.y < -pixelsOutsideScrollBounds ||
					Input.mousePosition.y > Screen.height + pixelsOutsideScrollBounds)
				{
					mouseMovedToFarAway = true;
				}
				if (mouseMovedToFarAway)
				{
					if (GameManager.Instance.PeopleMoving.Count > 0)
					{
						mouseMovedToFarAway = false;
					}
				}
			}
			
			if (!mouseMovedToFarAway)
			{
				// This write happens on every frame that is not suppressed, even with no input, so
				// the current position is clamped to the floor bounds again each time.
				GameManager.Instance.CameraPosition = TrimPosition(waypoint);
			}
		}
	}
}
