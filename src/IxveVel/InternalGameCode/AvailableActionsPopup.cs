/*
 * Shows a row of action tokens near a clicked hotspot, one token per TaskWheelInfo, and runs the
 * action the player picks. Show adds a popup component to the HUD root object. OpenPopup stores
 * the target and builds the bar from the AssignationBar prefab, filling it with
 * TaskAssignationToken children. Each frame, Update hides the bar while a modal window is open;
 * otherwise it moves the bar to follow the target and shows the tooltip of the hovered token.
 * Clicking an enabled token runs its action, and then ClosePopup destroys both the bar and the
 * component.
 */
using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode 
{
	/// <summary>
	/// Input for one token: its icon, a tooltip that is translated when the token is built, a
	/// disabled flag and the callback to run on click.
	/// </summary>
	public class TaskWheelInfo
	{
		public Texture Icon;
		public UntranslatedText Tooltip;
		public bool IsDisabled;
		public DialogActionHandler Action;
	}
	
	///<summary>Popup that is displayed when clicking a location, and allows you to send characters to do actions</summary>
	public class AvailableActionsPopup : MonoBehaviour {
		/// <summary>
		/// Horizontal padding added on each side of the token row when the bar's background widget
		/// is sized.
		/// </summary>
		private const int PIXEL_PADDING_ARROW_LEFT_RIGHT = 50;
		
		
		private HotspotInternal _target;
		private GameObject _taskWheel;
		
		#region Factory Methods
		/// <summary>
		/// Each call adds a new component to the shared HUD root object, so several popups can
		/// coexist until each one is closed.
		/// </summary>
		public static AvailableActionsPopup Show (HotspotInternal target, params TaskWheelInfo[] infos)
		{
			AvailableActionsPopup window = HUDGeneral.RootGameObject.AddComponent <AvailableActionsPopup>();
            window.OpenPopup(target, infos);
			return window;
		}
		#endregion
		
		#region Task Wheel Action internal class
		public class TaskWheelAction : NGUIFakeDisableButton
		{
			public DialogActionHandler Action;
			public AvailableActionsPopup Popup;
			public string Tooltip;
		
			/// <summary>
			/// The base class calls this only when the token is enabled; the action runs before the
			/// popup is torn down.
			/// </summary>
			public override void OnClickImplemented()
			{
				Action();
				Popup.ClosePopup();
			}
		}
		#endregion

		#region Loading the prefabs
		private static GameObject _assignationBarPrefab;
        private static GameObject AssignationBarPrefab
        {
            get
            {
                // Loaded once and cached in a static field; the assert reports a prefab missing at
                // the resource path.
                if (_assignationBarPrefab == null)
                {
                    _assignationBarPrefab = (GameObject)Resources.Load(@"Prefab/UI/AssignationBar");
                    DebugUtils.Assert(_assignationBarPrefab != null, "Could not find AssignationBar prefab!");
                }
                return _assignationBarPrefab;
            }
        }
		
		private static GameObject _taskTokenPrefab;
        private static GameObject TaskTokenPrefab
        {
            get
            {
                if (_taskTokenPrefab == null)
                {
                    _taskTokenPrefab = (GameObject)Resources.Load(@"Prefab/UI/TaskAssignationToken");
                    DebugUtils.Assert(_taskTokenPrefab != null, "Could not find TaskAssignationToken prefab!");
                }
                return _taskTokenPrefab;
            }
        }
		#endregion
		
		#region NGUI Rendering
		#region Instantiating the prefabs
		private void CreatePrefab(TaskWheelInfo[] infos)
		{
			_taskWheel = NGUITools.AddChild(HUDGeneral.HUDUIRootStaticZoom, AssignationBarPrefab);
			DebugUtils.Assert(_taskWheel != null, "Could not instantiate AssignationBar prefab!");
			UpdateWidgetLocation();
			
			// Remove everything in the grid, and create the task tokens
			for(int i = _taskWheel.transform.childCount - 1; i >= 0; i--) {
				GameObject.DestroyImmediate(_taskWheel.transform.GetChild(i).gameObject);
			}
			
			// Create the Task Tokens
			foreach(TaskWheelInfo info in infos) {
				GameObject action = NGUITools.AddChild(_taskWheel, TaskTokenPrefab);
				DebugUtils.Assert(action != null, "Could not instantiate TaskToken prefab!");
				
				UITexture picture = action.GetComponent<UITexture>();
				picture.mainTexture = info.Icon;
				
				TaskWheelAction actionButton = action.AddComponent<TaskWheelAction>();
				actionButton.Action = info.Action;
				actionButton.Popup = this;
				// The tooltip is translated once, here, and the cached string is shown on hover.
				actionButton.Tooltip = info.Tooltip.Translate();
				actionButton.IsDisabled = info.IsDisabled;
			}
			
			// Readjust the background widget
			UIGrid grid = _taskWheel.GetComponent<UIGrid>();
			UIWidget widget = _taskWheel.GetComponent<UIWidget>();
			// Example: three tokens with a cell width of 80 give 80 × 3 + 50 × 2 = 340 pixels.
			widget.width = Mathf.CeilToInt(grid.cellWidth * infos.Length + PIXEL_PADDING_ARROW_LEFT_RIGHT * 2);
		}
		#endregion
		
		///<summary>Opens the popup above the given target and creates one token per available action</summary>
        protected void OpenPopup(HotspotInternal target, params TaskWheelInfo[] infos)
		{
			DebugUtils.Assert(target != null, "'target' should not be null!");
			_target = target;
			CreatePrefab(infos);
		}
		#endregion
		
		private void UpdateWidgetLocation()
		{
			// The target is projected to the screen with the main camera and then mapped back to a
			// world point for the static-zoom UI camera, so the bar sits over the target in UI
			// space.
			Vector2 screenPosition =  GetPopupLocation();
			Vector3 worldPosition = CameraControls.UIStaticZoomCamera.ScreenToWorldPoint(screenPosition);
			
			_taskWheel.transform.position = worldPosition;
		}
		
		private Vector2 GetPopupLocation()
		{
			// A world-space nudge applied to the target before projection; z is zero because the
			// value comes from a Vector2.
			Vector3 offset = new Vector2(1, -5);
			Vector2 screenPoint = CameraControls.MainCamera.WorldToScreenPoint(_target.transform.position + offset);
			
			return new Vector2(screenPoint.x, screenPoint.y);
		}
		
		/// <summary>
		/// Closes the popup.
		/// </summary>
		public void ClosePopup()
		{
            // The bar is parented under the UI root, not under this component, so it has to be
            // destroyed separately.
            Destroy(_taskWheel);
            Destroy(this);
		}
		
		#region Unity Hooks
		public void Update()
		{
            // While a modal window is open the bar is hidden rather than destroyed, and it
            // reappears when the window closes.
            bool isShown = !HUDGeneral.IsModalWindowOpened;
			_taskWheel.SetActive(isShown);
			
            if (isShown) {
			    UpdateWidgetLocation();
			
				// handle tooltip
				if (UICamera.hoveredObject != null) {
					// Only hovered objects that carry a TaskWheelAction show a tooltip.
					TaskWheelAction action = UICamera.hoveredObject.GetComponent<TaskWheelAction>();
					if (action != null) {
						UITooltip.Show(action.Tooltip);
					}
				}
			}
		}
		#endregion

	}
}
