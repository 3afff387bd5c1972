/*
 * Sets the scroll content's height from an item count, tweens the content toward a page, and
 * records the drag phase in the static dragStatus, which other code can read. Start must run
 * before SetTotal or setPage, because it fills _container.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(ScrollRect))]
public class ScrollSnapRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	private float snapHeight = 200.0f;
	private ScrollRect _scrollRectComponent;
	private RectTransform _container;
	public static int dragStatus;


	bool _dragging;
	void Start ()
	{
		//get scrollRect attached to this gameobject
		_scrollRectComponent = GetComponent<ScrollRect>();
		//get content area of the scrollview 
		_container = _scrollRectComponent.content;

		
	}

	public void SetTotal(int total)
	{
		// Five items take one 200-unit row, less 800: for example, 40 items give 40/5*200-800 =
		// 800.
		float size = Mathf.Floor(total / 5f * snapHeight) - 800;
		_container.sizeDelta = new Vector2(_container.sizeDelta.x,size);
	}
	
	void Update ()
	{
	}

	public void OnBeginDrag (PointerEventData aEventData)
	{
		_dragging = true;
		dragStatus = 1;

	}

	//on mouse drag end
	public void OnEndDrag (PointerEventData aEventData)
	{

		_dragging = false;

		dragStatus = DragStatus.Stable;
	}

	public void OnDrag(PointerEventData aEventData){
		dragStatus = DragStatus.dragging;

		if (!_dragging) {
			_dragging = true;
		}

	}




	public void setPage(int page)
	{
		if(page > 30)
		{
			// Pages up to 30 do nothing. For example, page 37 gives ceil(7/5) = 2, so the content
			// moves up (2+2)*200 = 800 units over one second.
			float pages = Mathf.Ceil((page - 30f)/5f);
			_container.transform.DOLocalMove(new Vector3(_container.anchoredPosition.x, _container.anchoredPosition.y + ((pages+2) * snapHeight), 0), 1).SetEase(Ease.OutBack);
		}
	}
}
