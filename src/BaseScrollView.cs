/*
 * Generic paged list for NGUI scroll views: a subclass supplies the item count and fills the rows,
 * and the base creates the row objects, tracks the current page from the panel position and moves
 * between pages. Init runs the steps in the order they need: _CreateItems sizes rows from
 * GetListCount, InitList fills them, UpdateList runs, and the view then snaps to page rowsOffset.
 * Paging buttons are shown or hidden every frame from the computed page.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ѕредоставл€ет базове описание прокручиваемых списков.
/// </summary>
/// <typeparam name='T'>
/// “ип элементов списка.
/// </typeparam>
public abstract class BaseScrollView<T> : MonoBehaviour, IPaging
	where T : Component
{
	public T[] rows;
	public GameObject prefabItem;
	public ButtonPaging[] buttonsPaging;
	public UIDragScrollView mainDragScrollView;
	public int rowsOffset = 0;
	public AudioClip scrollSound = null;
	public GameObject goScrollBar;
	
	
	private UIScrollView _scrollView = null;
	private UIGrid _grid = null;
	
	protected abstract int GetListCount();
	protected abstract void InitList();
	protected abstract void UpdateList();
	
	
	private void Awake()
	{
		// With no rows assigned, Init runs on wake. A subclass whose data is still null reports 0,
		// so rows becomes an empty array.
		if (rows == null || rows.Length == 0)
		{
			Init ();
		}
		
		var grid = GetComponentInChildren<UIGrid>();
		if (grid)
		{
			// After every grid reposition the view returns to page 0 and shows the scrollbar only
			// when the content overflows vertically. For vertical lists it also enables dragging
			// only in that case.
			grid.onReposition += delegate() {
				GetComponent<UIScrollView>().UpdateScrollbars(true);
				_SetCurrentPage (0);
				
				if (goScrollBar != null)
				{
					NGUITools.SetActive(goScrollBar, GetComponent<UIScrollView>().shouldMoveVertically);
				}
				
				if (ScrollView.movement == UIScrollView.Movement.Vertical)
				{
					foreach (UIDragScrollView scroll in GetComponentsInChildren<UIDragScrollView>())
					{
						scroll.enabled = GetComponent<UIScrollView>().shouldMoveVertically;
					}
					
					if (mainDragScrollView != null)
						mainDragScrollView.enabled = GetComponent<UIScrollView>().shouldMoveVertically;
				}
			};
		}
	}
	
	public UIScrollView ScrollView
	{
		get {
			if (_scrollView == null)
			{
				_scrollView = GetComponent<UIScrollView>();
			}
			return _scrollView;
		}
	}
	
	public UIGrid Grid
	{
		get {
			if (_grid == null)
			{
				_grid = GetComponentInChildren<UIGrid>();
			}
			return _grid;
		}
	}
	
	public void ChangePageByStep( int step )
	{
		_SetCurrentPage (_GetCurrentPage ()+step, true);
	}
	
	protected IEnumerator _ChangePage( int page, float waitTime )
	{
		yield return new WaitForSeconds (waitTime);
		_SetCurrentPage (page);
	}
	
	protected int _GetCurrentPage()
	{
		var _transform = gameObject.transform;
		
		if (ScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			// The page is the panel offset divided by the cell size, rounded: a horizontal offset
			// of -240 with 100-wide cells gives page 2.
			return Mathf.RoundToInt(-_transform.localPosition.x/Grid.cellWidth);
		}
		else if (ScrollView.movement == UIScrollView.Movement.Vertical)
		{
			return Mathf.RoundToInt(_transform.localPosition.y/Grid.cellHeight);
		}
		
		return 0;
	}
	
	protected void _SetCurrentPage( int value, bool useSpring = false )
	{
		// An empty list has no valid page, so nothing moves.
		if (GetListCount () == 0) return;
		
		int crPage = _GetCurrentPage();
		// The target is clamped so that rowsOffset cells stay on each side. With 10 items and
		// rowsOffset 1, pages 1 to 8 are allowed, so a request for page 12 becomes 8.
		int apPage = Mathf.Clamp(value, rowsOffset, GetListCount()-1-rowsOffset);
		
		if (crPage != apPage)
		{
			int delta = apPage - crPage;
			
			// The spring animates to the absolute position of the target page, while the plain
			// path shifts by the difference in cells from the current page.
			if (ScrollView.movement == UIScrollView.Movement.Horizontal)
			{
				if (useSpring)
				{
					SpringPanel.Begin (gameObject, new Vector3(-Grid.cellWidth*apPage,0,0), 6);
				} else
				{
					ScrollView.MoveRelative (new Vector3(-Grid.cellWidth*delta, 0));
				}
			} else if (ScrollView.movement == UIScrollView.Movement.Vertical)
			{
				if (useSpring) 
				{
					SpringPanel.Begin (gameObject, new Vector3(0, Grid.cellHeight*apPage,0), 6);
				} else
				{
					ScrollView.MoveRelative (new Vector3(0, Grid.cellHeight*delta));
				}
			}
			
			_HideButtonsPaging();
		}
	}
	
	protected virtual void Update()
	{
		_HideButtonsPaging();
	}
	
	private void _HideButtonsPaging()
	{
		int crPage = _GetCurrentPage();
		
		foreach (var button in buttonsPaging)
		{
			// A button with a negative step shows only past the first allowed page, and one with a
			// positive step only before the last. A button with a zero step is left as it is.
			if (button.step < 0)
			{
				NGUITools.SetActive(button.gameObject, crPage > rowsOffset);
			}
			if (button.step > 0)
			{
				NGUITools.SetActive(button.gameObject, crPage < GetListCount()-1-rowsOffset);
			}
		}
	}
	
	protected virtual void _DestroyItems()
	{
		if (rows == null) return;
		
		for (int i=0; i<rows.Length; i++)
		{
			// DestroyImmediate removes each row at once, so rows created right after it do not sit
			// beside the old ones in the grid.
			DestroyImmediate (rows[i].gameObject);
		}
		rows = null;
	}
	
	protected virtual void _CreateItems()
	{
		int count = GetListCount();
		UIGrid grid = ScrollView.GetComponentInChildren<UIGrid>();
		
		rows = new T[count];
		
		for (int i=0; i<count; i++)
		{
			GameObject go = Instantiate(prefabItem) as GameObject;
			go.transform.parent = grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			rows[i] = go.GetComponent<T>();
			
			// Each drag area in a new row is bound to this view's UIScrollView, so dragging a row
			// scrolls the list.
			foreach (var drag in go.GetComponentsInChildren<UIDragScrollView>())
			{
				drag.scrollView = ScrollView;
				if (drag.collider)
				{
					drag.collider.enabled = false;
					drag.collider.enabled = true;
				}
			}
		}
	}

	public void Init()
	{
		_CreateItems();
		InitList ();
		UpdateList ();
		
		_SetCurrentPage (rowsOffset);
	}
}
