/*
 * Drives animated camera zooms to rooms through a stack of requests: the last element has
 * priority, and each frame Update moves the camera from a fixed start state toward that element's
 * target. ZoomToRoom captures the camera's original position and ortho size when the stack is
 * empty, then pushes a target centred on the rooms. Callers keep the returned handle and pass it,
 * or a single room, to UnzoomFromRoom. Removing the last manual request pushes an auto-ending
 * element that returns the camera to the captured original and removes itself when done.
 * Transitions pause while AnimManager reports an animation playing.
 */
using System;
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
	public class FXManager : MonoBehaviour
	{
		#region fields
		/// <summary>
		/// One zoom request. ZoomStartTime is set at construction and reset whenever the element
		/// becomes the top again; HasFinished is set once its lerp reaches the end; AutoEnd
		/// elements unzoom themselves on finishing.
		/// </summary>
		public class ZoomStackElement
		{
			public readonly ZoomInfo ZoomInfo;
			public readonly int ZoomCommandHandle;
			public readonly Vector3 TargetPosition;
			public readonly float TargetOrthoSize;
			public readonly float TargetAlpha;
			public float ZoomStartTime;
			public bool HasFinished;
			public readonly bool AutoEnd;

			public ZoomStackElement(int handle, ZoomInfo zoomInfo, Vector3 targetPosition, float targetOrthoSize, float targetAlpha, bool autoEnd)
			{
				ZoomCommandHandle = handle;

				ZoomInfo = zoomInfo;
				TargetPosition = targetPosition;
				TargetOrthoSize = targetOrthoSize;
				TargetAlpha = targetAlpha;
				AutoEnd = autoEnd;

				ResetTime();
			}

			public void ResetTime()
			{
				ZoomStartTime = Time.time;
			}
		}

		private int _currentCommandHandle = 0;
		/// <summary>
		/// Used as a stack: the last element is the one being animated.
		/// </summary>
		private readonly List<ZoomStackElement> _zoomedRoomStack = new List<ZoomStackElement>();

		/// <summary>
		/// Start state of the current lerp, refreshed when a lerp finishes or when UnzoomFromRoom
		/// changes the top element.
		/// </summary>
		private Vector3 _lastFixedPosition;
		private float _lastFixedOrthoSize;
		private float _lastFixedAlpha;

		/// <summary>
		/// Camera state from before the first zoom on an empty stack, restored by the final unzoom
		/// or by StopZoomTransitions.
		/// </summary>
		private Vector3 _originalCameraPosition;
		private float _originalCameraOrthoSize;
		#endregion

		#region private
		#region zoom stack methods
		private ZoomStackElement GetRoomZoomWithHighestPriority()
		{
			if (_zoomedRoomStack.Count > 0)
			{
				return _zoomedRoomStack[_zoomedRoomStack.Count - 1];
			}
			return null;
		}
		#endregion

		private bool LerpToPosition(Vector3 previousPosition, Vector3 targetPosition, Vector2 targetPositionOffsetPercent, float previousOrthoSize, float targetOrthoSize, float previousAlphaMultiplier, float targetAlphaMultiplier, float moveStartTime, bool onlyPanCamera)
		{
			// Don't lerp while a special animation is playing (like a battle)
			if (GameManager.Instance.AnimManager.IsAnimPlaying)
			{
				// The start time is not shifted, so time spent during the animation still counts
				// toward the transition once it resumes.
				return false;
			}

			// Get interpolated state
			bool hasFinished = false;
			float timeFromStart = Time.time - moveStartTime; // time.deltatime is not equal to this because Unity clamps it in certain cases

			// With ZoomToRoomTimeSec at 0.5 and 0.25 s elapsed, lerpTimeValue is 0.5; clamping
			// makes the last frame land exactly on the target and report finished.
			if (timeFromStart >= GeneralConfig.ZoomToRoomTimeSec)
			{
				timeFromStart = GeneralConfig.ZoomToRoomTimeSec;
				hasFinished = true;
			}

			// Calculate offset into account
			Vector2 screenHalf = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			// Shifts the target so the room appears at the given screen fraction instead of the
			// centre. For an x of 0.25 the room ends at three quarters of the width; a positive y
			// moves it below centre because screen y grows upward. The world offset uses the
			// camera's current ortho size, so it is recomputed every frame.
			Vector2 targetHalf = new Vector2(Screen.width * (0.5f + targetPositionOffsetPercent.x), Screen.height * (0.5f - targetPositionOffsetPercent.y));
			Vector2 offset = Camera.main.ScreenToWorldPoint(screenHalf) - Camera.main.ScreenToWorldPoint(targetHalf);

			targetPosition.x += offset.x; 
			targetPosition.y += offset.y;

			// Actually move
			float lerpTimeValue = timeFromStart / GeneralConfig.ZoomToRoomTimeSec;

			Vector3 newPositionPlane = Vector3.Lerp(previousPosition, targetPosition, lerpTimeValue);
			GameManager.Instance.CameraPosition = newPositionPlane;
			if (!onlyPanCamera)
			{
				GameManager.Instance.CameraOrthoSize = Mathf.Lerp(previousOrthoSize, targetOrthoSize, lerpTimeValue);
			}

			// Move alpha value
			float newAlpha = Mathf.Lerp(previousAlphaMultiplier, targetAlphaMultiplier, lerpTimeValue);
			GameManager.Instance.SetDimmedAlphaMultiplier(newAlpha);

			return hasFinished;
		}

		private void TryLerpToNextPosition()
		{
			ZoomStackElement currentZoomStackElement = GetRoomZoomWithHighestPriority();

			if (currentZoomStackElement != null)
			{
				// Always interpolates between the fixed start state and the target, not from the
				// camera's current state, so the motion stays linear in time.
				bool hasFinished = LerpToPosition(_lastFixedPosition, currentZoomStackElement.TargetPosition, currentZoomStackElement.ZoomInfo.PositionOffsetPercent, _lastFixedOrthoSize, currentZoomStackElement.TargetOrthoSize, _lastFixedAlpha, currentZoomStackElement.TargetAlpha, currentZoomStackElement.ZoomStartTime, currentZoomStackElement.ZoomInfo.OnlyPanCamera);
				if (hasFinished)
				{
					// The reached state becomes the start for the next element; an auto-ending
					// element then removes itself, and because it is AutoEnd no return element is
					// pushed.
					_lastFixedPosition = GameManager.Instance.CameraPosition;
					_lastFixedOrthoSize = currentZoomStackElement.TargetOrthoSize;
					_lastFixedAlpha = currentZoomStackElement.TargetAlpha;
					currentZoomStackElement.HasFinished = true;

					if (currentZoomStackElement.AutoEnd)
					{
						UnzoomFromRoom(currentZoomStackElement.ZoomCommandHandle);
					}
				}
			}
		}
		#endregion

		#region MonoBehaviour
		public void Update()
		{
			using (new StaticProfileTimer("FXManager_Update"))
			{
				TryLerpToNextPosition();
			}
		}
		#endregion

		#region zoom commands
		/// <summary>
		/// The counter restarts at 0 whenever the stack is empty, so handles are unique only among
		/// elements on the stack at the same time.
		/// </summary>
		private int GetNextZoomCommandHandle()
		{
			if (_zoomedRoomStack.Count == 0)
			{
				_currentCommandHandle = 0;
			}
			return _currentCommandHandle++;
		}

		public int ZoomToRoom(ZoomInfo info)
		{
			DebugUtils.Assert(info != null, "ZoomInfo must not be null!");

			// First request on an empty stack: record where to return to, and start from full
			// alpha.
			if (_zoomedRoomStack.Count == 0)
			{
				// will start the lerp process, get the last fixed state
				_originalCameraPosition = GameManager.Instance.CameraPosition;
				_originalCameraOrthoSize = GameManager.Instance.CameraOrthoSize;
				_lastFixedPosition = _originalCameraPosition;
				_lastFixedOrthoSize = _originalCameraOrthoSize;
				_lastFixedAlpha = 1f;
			}

			// Process requested info before adding to stack
			// Center camera
			Vector3 centerPoint = GetCenterPoint(info.RoomsToZoom);
			
			// One room uses the configured ortho size; several rooms use half the widest side of
			// the box around their centres times 1.5, e.g. centres spanning 40 by 20 give 30.
			float orthoSize = GeneralConfig.ZoomToRoomCameraOrthoSize;

			// Test widest dimension so all rooms are visible
			if (info.RoomsToZoom.Count > 1)
			{
				Rect bounds = GetBounds(info.RoomsToZoom);
				float widestDimension = Mathf.Max(bounds.width, bounds.height);
				
				orthoSize = (widestDimension / 2) * 1.5f;
			}

			// GetCenterPoint returns a Vector2, so z arrives as 0 and is set to the main camera's
			// z here.
			centerPoint.z = Camera.main.transform.position.z;
			int commandHandle = GetNextZoomCommandHandle();

			ZoomStackElement newZoomEl = new ZoomStackElement(commandHandle, info, centerPoint, orthoSize, 1f, false);
			_zoomedRoomStack.Add(newZoomEl);

			return newZoomEl.ZoomCommandHandle;
		}

		/// <summary>
		/// Matches only single-room requests for this hotspot, takes the first match from the
		/// bottom of the stack, and logs an error if none match.
		/// </summary>
		public void UnzoomFromRoom(IHotspotState hotspot)
		{
			for (int i = 0; i < _zoomedRoomStack.Count; ++i)
			{
				if (_zoomedRoomStack[i].ZoomInfo.RoomsToZoom.Count == 1 && 
					_zoomedRoomStack[i].ZoomInfo.RoomsToZoom[0] == hotspot)
				{
					UnzoomFromRoom(_zoomedRoomStack[i].ZoomCommandHandle);
					return;
				}
			}
			DebugUtils.LogError("Did not find zoom command matching specified hotspot!");
		}

		/// <summary>
		/// Removes the element wherever it sits. If it was a manual request and the stack is now
		/// empty, a return element toward the original state is pushed, keeping the OnlyPanCamera
		/// flag. Whenever elements remain, the lerp restarts from the camera's current state and
		/// the top element's timer resets, even if the removed element was not the top.
		/// </summary>
		public void UnzoomFromRoom(int zoomCommandHandle)
		{
			for (int i = 0; i < _zoomedRoomStack.Count; ++i)
			{
				if (_zoomedRoomStack[i].ZoomCommandHandle == zoomCommandHandle)
				{
					bool zoomAutoEnd = _zoomedRoomStack[i].AutoEnd;
					ZoomInfo previousInfo = new ZoomInfo((IHotspotState)null);
					previousInfo.OnlyPanCamera = _zoomedRoomStack[i].ZoomInfo.OnlyPanCamera;

					_zoomedRoomStack.RemoveAt(i);

					if (!zoomAutoEnd && _zoomedRoomStack.Count == 0)
					{
						int commandHandle = GetNextZoomCommandHandle();

						ZoomStackElement newZoomEl = new ZoomStackElement(commandHandle, previousInfo, _originalCameraPosition, _originalCameraOrthoSize, 1f, true);
						_zoomedRoomStack.Add(newZoomEl);
					}

					if (_zoomedRoomStack.Count > 0)
					{
						// Reset the start time of the next highest one on the stack to be the one with highest priority, so the lerp time resets
						// and the lerp starts from where the camera is now
						_lastFixedPosition = GameManager.Instance.CameraPosition;
						_lastFixedOrthoSize = GameManager.Instance.CameraOrthoSize;
						_lastFixedAlpha = GameManager.Instance.GetDimmedAlphaMultiplier();
						ZoomStackElement elementWithHighestPriority = GetRoomZoomWithHighestPriority();
						elementWithHighestPriority.ResetTime();
					}
					return;
				}
			}
			DebugUtils.LogWarning("Invalid ZoomedRoomInfo!");
		}

		/// <summary>
		/// Checks only the top element's rooms.
		/// </summary>
		public bool IsZoomedRoom(IHotspotState room)
		{
			ZoomStackElement currentZoomElement = GetRoomZoomWithHighestPriority();

			if (currentZoomElement != null && currentZoomElement.ZoomInfo.RoomsToZoom != null)
			{
				foreach (IHotspotState hotspot in currentZoomElement.ZoomInfo.RoomsToZoom)
				{
					if (hotspot == room)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Snaps straight back to the original state rather than animating, but only when something
		/// was stacked.
		/// </summary>
		public void StopZoomTransitions()
		{
			if (_zoomedRoomStack.Count > 0)
			{
				GameManager.Instance.CameraPosition = _originalCameraPosition;
				GameManager.Instance.CameraOrthoSize = _originalCameraOrthoSize;
				GameManager.Instance.SetDimmedAlphaMultiplier(1.0f);
			}
			_zoomedRoomStack.Clear();
		}

		public bool IsInRoomZoomTransition()
		{
			ZoomStackElement highestPriorityZoomElement = GetRoomZoomWithHighestPriority();
			if (highestPriorityZoomElement != null)
			{
				return (!highestPriorityZoomElement.HasFinished);
			}
			return false;
		}

		/// <summary>
		/// Returns false both for a finished element and for a handle that is no longer on the
		/// stack.
		/// </summary>
		public bool IsInRoomZoomTransition(int commandHandle)
		{
			foreach (ZoomStackElement stackElement in _zoomedRoomStack)
			{
				if (stackElement.ZoomCommandHandle == commandHandle)
				{
					return (!stackElement.HasFinished);
				}
			}
			return false;
		}

		/// <summary>
		/// Clears the stack without restoring the camera.
		/// </summary>
		public void Reset()
		{
			_zoomedRoomStack.Clear();
			_currentCommandHandle = 0;
		}

		/// <summary>
		/// Bounding box of room centres: the first centre makes a zero-size rect and later ones
		/// widen its edges, so centres (0,0) and (10,4) give width 10 and height 4. An empty list
		/// yields an all-zero Rect.
		/// </summary>
		static Rect GetBounds(List<IHotspotState> rooms)
		{
			Rect bounds = new Rect();
			bool first = true;

			foreach (IHotspotState room in rooms)
			{
				Vector3 centralPos = ((HotspotInternal)room).GetCentralPosition();

				if (first)
				{
					bounds = new Rect(centralPos.x, centralPos.y, 0.0f, 0.0f);
					first = false;
				}
				else
				{
					bounds.xMin = Mathf.Min(bounds.xMin, centralPos.x);
					bounds.xMax = Mathf.Max(bounds.xMax, centralPos.x);
					bounds.yMin = Mathf.Min(bounds.yMin, centralPos.y);
					bounds.yMax = Mathf.Max(bounds.yMax, centralPos.y);
				}
			}

			return bounds;
		}

		/// <summary>
		/// Jumps at once, with no lerp, and leaves the zoom stack alone.
		/// </summary>
		public void GoToSection(HotspotInternal hotspot)
		{
			Vector3 vectorTarget = hotspot.GetCentralPosition();
			Vector3 target = new Vector3(vectorTarget.x, vectorTarget.y, Camera.main.transform.position.z);
			GameManager.Instance.CameraPosition = target;
		}

		/// <summary>
		/// Average of the room centres, e.g. (0,0) and (10,4) give (5,2); an empty list throws, and
		/// each room must be a HotspotInternal.
		/// </summary>
		public static Vector2 GetCenterPoint(List<IHotspotState> rooms)
		{
			Vector2 adderPosition = Vector3.zero;
			int numRooms = 0;

			// Add all centers
			foreach (IHotspotState room in rooms)
			{
				Vector3 centralPos = ((HotspotInternal)room).GetCentralPosition();
				adderPosition.x += centralPos.x;
				adderPosition.y += centralPos.y;
				numRooms++;
			}

			if (numRooms == 0)
			{
				throw new Exception("No rooms passed!");
			}

			return new Vector2(adderPosition.x / numRooms, adderPosition.y / numRooms);
		}
		#endregion
	}
}
