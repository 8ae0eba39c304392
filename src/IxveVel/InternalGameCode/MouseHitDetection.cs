/*
 * Routes mouse and touch input each frame to world objects under the pointer that implement
 * IColliderMouseDownHit. When a ray from either UI camera hits something, Update drops any pending
 * press and sends a mouse-exit. It also bails out while the game hasn't started, a modal window or
 * hot input is active, or point targeting is on. Otherwise a press is tracked per button in
 * _lastColliderLeftClicked and _lastColliderRightClicked. The matching release tests the position
 * again and fires a click only if the same collider is still there. On desktop, hover enter/exit
 * and mouse-up notifications follow, and the static helpers pick the collider under a point,
 * preferring character tokens, then hotspots, then sectors.
 */
using System;
using System.Collections.Generic;
using IxveVel.InternalGameCode;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
public class MouseHitDetection : MonoBehaviour
{
	IColliderMouseDownHit _lastColliderLeftClicked = null;
	IColliderMouseDownHit _lastColliderRightClicked = null;

	IColliderMouseDownHit _mouseOver = null;

	void Update()
	{
		// With the HUD hidden no input is processed and _mouseOver is left as is, so no exit is
		// sent.
		if(DebugCommands.HideHUD) return;

		using(new IxveVel.Public.StaticProfileTimer("RoomColliderDetection_Update"))
		{
			var mousePos = UnityEngine.Input.mousePosition;
			// first check if NGUI was hit
			var isNGUIHit = IsNGUIHit(mousePos);
			if(isNGUIHit)
			{
				_lastColliderLeftClicked = null;
				_lastColliderRightClicked = null;

				// The object under the pointer gets its exit as soon as the pointer moves onto UI.
				ForceMouseExit();

				return;
			}

			// check if NGUI is clear, then perform regular range and collider detection
			if(GameManager.Instance.GameStarted == false
            || HUDGeneral.IsModalWindowOpened
			|| HUDGeneral.IsOnTopOfHotInput
			|| GameManager.Instance.MouseSelectionMode == MouseSelectionMode.TargetPoint)
			{
				_lastColliderLeftClicked = null;
				_lastColliderRightClicked = null;
				// Hover is dropped only when the game hasn't started, and then without an exit
				// call; in the other blocked cases it is kept.
				if(GameManager.Instance.GameStarted == false) _mouseOver = null;

				return;
			}

			HandleInput();

			// Hover and mouse-up notifications run only on desktop; handheld input goes solely
			// through the touch path in HandleInput.
			if(UnityEngine.SystemInfo.deviceType == DeviceType.Desktop)
			{
				HandleMouseOver();
				HandleMouseUp(ClickType.LeftClick);
				HandleMouseUp(ClickType.MiddleClick);
				HandleMouseUp(ClickType.RightClick);
			}
		}
	}

	private void HandleMouseOver()
	{
		var collider = GetColliderUnderMouse();

		// Hover is sent every frame the pointer is over a collider, so on the frame it changes,
		// hover reaches the new collider before its enter.
		if(collider != null) collider.ColliderMouseHover();

		if(collider != _mouseOver)
		{
			// The previous collider gets its exit before the new one gets its enter.
			ForceMouseExit();

			if(collider != null) collider.ColliderMouseEnter();
			_mouseOver = collider;
		}
	}

	private void ForceMouseExit()
	{
		if(_mouseOver != null)
		{
			_mouseOver.ColliderMouseExit();
			_mouseOver = null;
		}
	}

	private void HandleMouseUp(ClickType clickType)
	{
		// The ClickType value is used directly as Unity's mouse button index (0 left, 1 right, 2
		// middle).
		if(UnityEngine.Input.GetMouseButtonUp((int)clickType))
		{
			var collider = GetColliderUnderMouse();

			bool somethingHappens = false;
			if(collider != null) somethingHappens = collider.ColliderMouseUp(clickType);

			// if nothing happens in release, then an object is still being held for NGUI input
			if(!somethingHappens)
			{
				// Runs when no collider is under the pointer or its ColliderMouseUp returns false,
				// in addition to the press/release handling in TestMouseClick for the same
				// release.
				GameManager.Instance.ForceTokenReleaseIfTokenIsBeingHeld();
			}

		}
	}

	void HandleInput()
	{
		if(UnityEngine.SystemInfo.deviceType == DeviceType.Handheld)
		{
			HandleInputForHandheld();
		}
		else if(UnityEngine.SystemInfo.deviceType == DeviceType.Desktop)
		{
			HandleInputForDesktop();
		}
		else
		{
			// Any other device type throws on every frame that reaches this point.
			throw new Exception(string.Format("Unsupported device: {0}", UnityEngine.SystemInfo.deviceType));
		}
	}

	void HandleInputForHandheld()
	{
		// only handle the first input (no multi-touch...gotta keep stuff simple)
		if(UnityEngine.Input.touchCount > 0)
		{
			// Moved is not listed, so it falls into default and drops the pending press: a touch
			// that moves never produces a click.
			var touch = UnityEngine.Input.touches[0];
			switch(touch.phase)
			{
				case TouchPhase.Began:
					_lastColliderLeftClicked = GetColliderUnderWorldPosition(UnityEngine.Camera.main.ScreenToWorldPoint(touch.position), true, true, true);
					break;
				case TouchPhase.Ended:
					if(_lastColliderLeftClicked != null)
					{
						_lastColliderLeftClicked = TestPosition(touch.position, _lastColliderLeftClicked, ClickType.LeftClick, true);
					}
					break;
				case TouchPhase.Stationary:
					break;
				case TouchPhase.Canceled:
				default:
					_lastColliderLeftClicked = null;
					break;
			}
		}
		else
		{
			// With no touches, any pending press is dropped.
			_lastColliderLeftClicked = null;
		}
	}

	void HandleInputForDesktop()
	{
		_lastColliderLeftClicked = TestMouseClick(ClickType.LeftClick, _lastColliderLeftClicked);
		_lastColliderRightClicked = TestMouseClick(ClickType.RightClick, _lastColliderRightClicked);
	}

	IColliderMouseDownHit TestMouseClick(ClickType clickType, IColliderMouseDownHit lastColliderClicked)
	{
		// A press counts only when none is pending, and a release only when one is. Example: left
		// press on token A returns A; on the later release TestPosition clicks A if it is still
		// under the pointer and returns null.
		var isMouseDown = lastColliderClicked == null && UnityEngine.Input.GetMouseButtonDown((int)clickType);
		var isMouseUp = UnityEngine.Input.GetMouseButtonUp((int)clickType);
		var isMouseStillDown = (lastColliderClicked != null) && isMouseUp;
		if(isMouseDown || isMouseStillDown)
		{
			lastColliderClicked = TestPosition(UnityEngine.Input.mousePosition, lastColliderClicked, clickType, isMouseDown);
		}

		// A release with no pending press, as after a press on empty space, clears the selection
		// unless a box selection or character drag is in progress.
		if((!isMouseStillDown) && isMouseUp)
		{
			ClearSelectionOnNullClick();
		}

		return lastColliderClicked;
	}

	void ClearSelectionOnNullClick()
	{
		if(GameManager.Instance.IsInSelectionBoxProcess() == false && CharacterTokenSelector.Instance.IsDraggingCharacters == false)
		{
			CharacterTokenSelector.Instance.ClearSelection();
		}
	}

	bool IsNGUIHit(UnityEngine.Camera camera, Vector3 pos)
	{
		var ray = camera.ScreenPointToRay(pos);

		// The camera's culling mask is the layer mask, and both 2D and 3D physics are tested.
		return UnityEngine.Physics2D.Raycast(ray.origin, ray.direction, float.PositiveInfinity, camera.cullingMask)
			|| UnityEngine.Physics.Raycast(ray.origin, ray.direction, float.PositiveInfinity, camera.cullingMask);
	}

	bool IsNGUIHit(Vector3 pos)
	{
		// Either UI camera reporting a hit counts as a UI hit.
		if(IsNGUIHit(CameraControls.UIStaticZoomCamera, pos)) return true;
		if(IsNGUIHit(CameraControls.UIDynamicZoomCamera, pos)) return true;
		return false;
	}

	IColliderMouseDownHit TestPosition(Vector2 position, IColliderMouseDownHit lastColliderClicked, ClickType clickType, bool isClickDown)
	{
		var colliderFound = GetColliderUnderWorldPosition(UnityEngine.Camera.main.ScreenToWorldPoint(position), true, true, true);

		var isNullLeftClick = colliderFound == null && clickType == ClickType.LeftClick;
		// On release, the selection is cleared unless a BaseCharacterHostToken is under the
		// pointer.
		if(isClickDown == false)
		{
			// mouse clicked up, but was prvious object stolen from it? then treat it as null
			if(isNullLeftClick || (colliderFound is BaseCharacterHostToken) == false)
				ClearSelectionOnNullClick();
		}

		if(isNullLeftClick)
		{
			return null;
		}

		if(colliderFound != null)
		{
			// A click fires only when the release lands on the same collider as the press; a fresh
			// press sends ColliderMouseDown instead.
			if(lastColliderClicked == colliderFound)
			{
				colliderFound.ColliderMouseClick(clickType);
			}
			else if(isClickDown)
			{
				// don't want to get a down then up in the next frame
				colliderFound.ColliderMouseDown(clickType);
			}
		}

		// Any call with a pending press ends it. Example: press on A returns A; a release over B
		// sends nothing and returns null.
		if(lastColliderClicked != null)
		{
			//On Mouse Up we should release the current hit
			return null;
		}

		return colliderFound;
	}

	public static List<T> GetCollidersUnderBox<T>(UnityEngine.Vector2 point1, UnityEngine.Vector2 point2) where T : Component, IColliderMouseDownHit
	{
		// Both screen corners are turned into world points, and the overlap area is axis-aligned
		// between them.
		point1 = UnityEngine.Camera.main.ScreenToWorldPoint(point1);
		point2 = UnityEngine.Camera.main.ScreenToWorldPoint(point2);
		var list = new List<T>();
		foreach(var collider in Physics2D.OverlapAreaAll(point1, point2))
		{
			var hit = collider.gameObject.GetComponent<T>();
			if(hit != null) list.Add(hit);
		}
		return list;
	}

	public static IColliderMouseDownHit GetColliderUnderMouse()
	{
		var point = UnityEngine.Camera.main.ScreenToWorldPoint(Input.mousePosition);
		return GetColliderUnderWorldPosition(point, true, true, true);
	}

	public static IColliderMouseDownHit GetColliderUnderWorldPosition(Vector2 worldPosition, bool checkTokens, bool checkHotspots, bool checkSectors)
	{
		// Among tokens, the one with the smallest transform z wins; the null check lets the first
		// token win regardless of the start value.
		float minDistOnTop = int.MaxValue;
		CharacterToken topCollider = null;
		SpecialBuildingColliderWrapper hotspotCollider = null;
		SectorInternal sectorCollider = null;

		RaycastHit2D[] hits = Physics2D.RaycastAll(worldPosition, Vector2.zero);
		foreach(var hit in hits)
		{
			if(hit.collider != null)
			{
				var c = hit.collider.gameObject;

				if(checkTokens)
				{
					CharacterToken potentialCharToken = null;
					TryAddCollider(c, ref potentialCharToken);
					if(potentialCharToken != null)
					{
						if(topCollider == null || c.transform.position.z < minDistOnTop)
						{
							topCollider = potentialCharToken;
							minDistOnTop = c.transform.position.z;
						}
					}
				}

				// For hotspots and sectors, the last hit in the RaycastAll result that carries the
				// component wins, with no z ordering.
				if(checkHotspots) TryAddCollider(c, ref hotspotCollider);
				if(checkSectors) TryAddCollider(c, ref sectorCollider);
			}
		}

		// check top collider first
		if(topCollider != null) return topCollider;

		// Hotspots are returned only when no token was hit, and sectors only when neither was hit.
		if(hotspotCollider != null) return hotspotCollider;
		if(sectorCollider != null) return sectorCollider;

		return null;
	}

	static void TryAddCollider<T>(GameObject go, ref T colliderFound) where T : Component, IColliderMouseDownHit
	{
		//Sector Limit is a Child of Sector
		if(go.name == "SectorLimits")
		{
			// The redirect lets a hit on the SectorLimits child resolve to the sector component on
			// its parent, which must exist.
			go = go.transform.parent.gameObject;
		}

		var iCollider = go.GetComponent<T>() as IColliderMouseDownHit;

		// The ref is overwritten only on a match, so a hit without the component keeps the earlier
		// result.
		if(iCollider != null) colliderFound = iCollider as T;
	}

	public static IHotspotState FindRoomUnderCursor()
	{
		var point = UnityEngine.Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// A zero direction makes this a point test, and only the first collider hit is examined,
		// unlike the RaycastAll in GetColliderUnderWorldPosition.
		var hit = Physics2D.Raycast(point, Vector2.zero);
		if(hit.collider != null)
		{
			var go = hit.collider.gameObject;

			var handler = go.GetComponent<HotspotInternal>();
			if(handler != null) return handler;
		}
		return null;
	}
}
}
