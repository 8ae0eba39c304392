/*
 * Keeps an NGUI button looking disabled while it still receives events, and filters its clicks.
 * Subclasses override OnClickImplemented, which OnClick runs only while IsDisabled is false.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode 
{
	///<summary>Button that looks disabled while still receiving its events, and only runs its click action when enabled</summary>
	public abstract class NGUIFakeDisableButton : MonoBehaviour
	{
		private bool _isDisabled;
		
		public bool IsDisabled
		{
			get { return _isDisabled; }
			// The look is reapplied only when the value actually changes.
			set
			{
				if (_isDisabled != value)
				{
					_isDisabled = value;
					SetButtonDisabledIfNecessary();
				}
			}
		}
		
		/// <summary>
		/// Forces the disabled look on start and on each hover, press, select and click, since
		/// those events can move the UIButton into another state; nothing happens while the button
		/// is enabled.
		/// </summary>
		private void SetButtonDisabledIfNecessary()
		{
			if (IsDisabled)
			{
				GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			}
		}
		
		#region Unity Hooks
		public void Start()
		{
			SetButtonDisabledIfNecessary();
		}
		
		public void OnHover(bool isOver)
		{
			SetButtonDisabledIfNecessary();
		}
		
		public void OnPress(bool isDown)
		{
			SetButtonDisabledIfNecessary();
		}
		
		public void OnSelect(bool isSelected)
		{
			SetButtonDisabledIfNecessary();
		}
		
		public virtual void OnClick()
		{
			SetButtonDisabledIfNecessary();
			if (!IsDisabled)
			{
				OnClickImplemented();
			}
		}
		#endregion
		
		public virtual void OnClickImplemented()
		{
		}
	}
}
