/*
 * Tracks horizontal paging for a ScrollRect. Drag gestures and the left/right helpers set a
 * 1-based target page, and the total and current counts are announced through the
 * event_cardpage_total and event_cardpage_current events. When a drag ends, the page moves by at
 * most one, chosen by drag speed or by drag distance. Dragging does nothing until
 * SetTotalPageCount has set two or more pages.
 */
using UnityEngine;


using UnityEngine.UI;

using UnityEngine.EventSystems;

public class ScrollViewPage : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
	private ScrollRect srollRect;

	/// <summary>
	/// 拖拽中
	/// </summary>
	private bool isDraging = false;

	/// <summary>
	/// 目标页数
	/// </summary>
	private int targetPageCount = 0;

	/// <summary>
	/// 当前页数
	/// </summary>
	private int currentPageCount = 0;

	/// <summary>
	/// 总的页数
	/// </summary>
	private int totalPageCount = 0;


	/// <summary>
	/// 自动滑动速度
	/// </summary>
	public float slideSmooth = 4.0f;

	/// <summary>
	/// 判断换页的距离
	/// </summary>
	public int judgeDistance = 200;

	/// <summary>
	/// 小于此距离拖拽则回弹
	/// </summary>
	public int effectDistance = 50;

    /// <summary>
    /// 判断换页的拖拽速度
    /// </summary>
    public int dragSpeed = 100;


    /// <summary>
    /// 用于计算拖拽速度
    /// </summary>
    private float beginDragY;
    private float endDragY;
    private float beginDragTime;
    private float endDragTime;

	private void Awake()
	{
		srollRect = transform.GetComponent<ScrollRect>();
	}

	/// <summary>
	/// 根据当前页返回滑动x值
	/// </summary>
	/// <param name="pageCount"> 当前页 </param>
	private float GetHorizontalNormalized(int pageCount)
	{
		// Maps a 1-based page to a 0–1 scroll position: with 5 pages, page 1 gives 0, page 3 gives
		// 0.5 and page 5 gives 1. With a single page the divisor is zero.
		return (pageCount - 1) / (totalPageCount - 1.0f);
	}

	private void Update()
	{
        if (isDraging || totalPageCount <= 1)
        {
            return;
        }
    }

	public void OnBeginDrag(PointerEventData eventData)
	{
		isDraging = true;
        // Stores the mouse x coordinate and the time the drag began, for the speed check in
        // OnEndDrag.
        beginDragY = Input.mousePosition.x;
        beginDragTime = Time.time;
    }

	public void OnEndDrag(PointerEventData eventData)
	{
		isDraging = false;
        endDragY = Input.mousePosition.x;
        endDragTime = Time.time;

		if (totalPageCount <= 1)
		{
			return;
		}
        //一次拖拽只能改变1页
		float distance = endDragY - beginDragY;
        Debug.Log("DragDistance = " + distance);
        // Drags shorter than effectDistance (50 by default) leave the target page unchanged.
        if (Mathf.Abs(distance) < effectDistance)
        {
            return;
        }
        //滑动距离较短且滑动速度快时
        float speed = Mathf.Abs(distance) / (endDragTime- beginDragTime);
        Debug.Log("Drag speed = " + speed);
        if ((speed > dragSpeed))
        {
            if (distance < 0)
            {
                // A negative distance (dragging left) moves forward and is capped at the last
                // page.
                targetPageCount = Mathf.Min(totalPageCount, currentPageCount + 1);
            }
            else
            {
                targetPageCount = Mathf.Max(1, currentPageCount -1);
            }
        }
        //滑动距离较长
        else if (distance <= -judgeDistance)
        {
            //右移下一页
            targetPageCount = Mathf.Min(totalPageCount, currentPageCount + 1);
        }
        else if (distance >= judgeDistance)
        {
            //左移前一页
            targetPageCount = Mathf.Max(1, currentPageCount - 1);
        }
	}

	/// <summary>
	/// 自动运动，设置当前页码
	/// </summary>
	/// <param name="pageCount"></param>
	private void SetCurrentPageCount(int pageCount)
	{
		// event_cardpage_current fires only when the page actually changes.
		if (currentPageCount == pageCount)
		{
			return;
		}

		currentPageCount = pageCount;
		EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_cardpage_current");
		Debug.Log("page update = " + currentPageCount);
	}

	/// <summary>
	/// 设置目标页码
	/// </summary>
	/// <param name="pageCount"></param>
	public void SetTargetPageCount(int pageCount)
	{
		targetPageCount = pageCount;
	}

	/// <summary>
	/// 设置总页码
	/// </summary>
	/// <param name="pageCount"></param>
	public void SetTotalPageCount(int pageCount, bool reset)
	{
		// With reset, any non-zero pageCount goes through the first-init path below, even if it
		// equals the old total.
		if (reset)
		{
			targetPageCount = 0;
			currentPageCount = 0;
			totalPageCount = 0;
		}

		if (pageCount == totalPageCount)
		{
			return;
		}

		bool firstInit = totalPageCount == 0;

		totalPageCount = pageCount;

		// A smaller total pulls the target back into range: target 5 with a new total of 3 becomes
		// 3. currentPageCount is not clamped.
		targetPageCount = Mathf.Min(targetPageCount, totalPageCount);

		// On first init the scroll moves to its left end and the target is set to page 1.
		if (firstInit)
		{
			srollRect.horizontalNormalizedPosition = 0f;
			SetTargetPageCount(1);
		}

		EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_cardpage_total");
		Debug.Log("SetTotalPageCount = " + pageCount);
	}

	/// <summary>
	/// 返回当前页数
	/// </summary>
	/// <returns></returns>
	public int GetCurrentPageCount()
	{
		return currentPageCount;
	}

	/// <summary>
	/// 返回总页数
	/// </summary>
	/// <returns></returns>
	public int GetTotalPageCount()
	{
		return totalPageCount;
	}

    /// <summary>
    /// 按钮运动：向左移动
    /// </summary>
	public void RunLeftPage()
	{
		// Steps from the current page, not from a pending target, and stops at page 1.
		if (currentPageCount == 1)
		{
			return;
		}
		SetTargetPageCount(currentPageCount - 1);
	}

    /// <summary>
    /// 按钮运动：向右移动
    /// </summary>
	public void RunRightPage()
	{
		// Stops at the last page; the target is one past the current page, not past a pending
		// target.
		if (currentPageCount == totalPageCount)
		{
			return;
		}
		SetTargetPageCount(currentPageCount + 1);
	}
}
