/*
 * Singleton wrapper around the HUD dashboard object and its item list panel. The scroll bar and
 * grid of that list are found by path on every access. Opening the list resets the scroll bar,
 * closing is delegated to CharacterScreenScript.HideItemsPanel, and Update delegates tooltips and
 * mouse-wheel scrolling.
 */
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class NGUIHUDDashboard : NGUIFullScreenBase
    {
		private UIGrid _itemGrid;
		private GameObject _itemPanel;
		private UIScrollBar _scrollBar;
		private Vector2 _widgetSize = Vector2.zero;

		private NGUIHUDDashboard() { }

        private static NGUIHUDDashboard _instance = new NGUIHUDDashboard();
        public static NGUIHUDDashboard Instance { get { return _instance; } }

		public bool IsItemsListOpened()
		{
			return ItemPanel.activeInHierarchy;
		}

		public UIScrollBar ScrollBar
		{
			get 
			{
				return MyGameObject.transform.Find("ItemList/VerticalScrollbar").GetComponent<UIScrollBar>();
			}
		}

		public Vector2 WidgetSize
		{
			get
			{
				// Vector2.zero marks the cache as empty, so the first grid child is measured once.
				// If that child really measures zero, it is measured again on each access.
				if(_widgetSize != Vector2.zero)
				{
					return _widgetSize;
				}
				
				_widgetSize = new Vector2(ItemGrid.GetChild(0).GetComponent<UIWidget>().width, ItemGrid.GetChild(0).GetComponent<UIWidget>().height);
				return _widgetSize;
			}
		}

		public GameObject ItemPanel
		{
			get
			{
				return MyGameObject.transform.Find("ItemList").gameObject;
			}
		}

		public UIGrid ItemGrid
		{
			get
			{
				return ItemPanel.transform.Find("Scroll Panel/Scroll View/Grid").GetComponent<UIGrid>();
			}
		}

        protected override GameObject MyGameObject { get { return HUDGeneral.HUDDashboardGameObject; } }

        public override void CloseUI()
        {
            base.CloseUI();
        }

		public void OpenItemsList()
		{
			ScrollBar.value = 0;
			ItemPanel.SetActive(true);
		}

		public void TryCloseItemsList()
		{
			// Fills the size cache before HideItemsPanel runs.
			if(_widgetSize == Vector2.zero)
			{
				_widgetSize = WidgetSize;
			}

			CharacterScreenScript.HideItemsPanel(ItemPanel, ItemGrid);
		}

		/// <summary>
		/// The class is not a MonoBehaviour, so its caller must invoke this each frame to pass the
		/// list's scroll bar to the shared tooltip and mouse-wheel handler.
		/// </summary>
		public void Update()
		{
			CharacterScreenScript.DisplayTooltipOnButtonAndHandleMouseWheelAction(ScrollBar);
		}
    }
}
