/*
 * Draws a row of page-indicator dots and highlights the current page. OnUpdateTotalPageCount grows
 * a pooled list of dot objects cloned from a shared prefab, then places and shows the first num of
 * them and hides the rest. OnUpdateCurrentPageCount swaps sprites so that the dot for a 1-based
 * page shows the selected sprite. Awake must run first to fetch the prefab and sprites.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

public class PagePreview : MonoBehaviour
{
	private RectTransform rt;

	/// <summary>
	/// 未选中小圆点
	/// </summary>
	private GameObject pointGo;

	/// <summary>
	/// 当前小圆点
	/// </summary>
	private GameObject pointCurrent;

	/// <summary>
	/// 选中小圆点精灵
	/// </summary>
	private Sprite pointSelect;

	/// <summary>
	/// 未选中小圆点精灵
	/// </summary>
	private Sprite pointUnSelect;

	/// <summary>
	/// 小圆点列表
	/// </summary>
	private List<GameObject> pointList = new List<GameObject>();


	private void Awake()
	{
		rt = transform.GetComponent<RectTransform>();

		pointGo = UIResourceManager.GetInstance().GetPointPrefab();
		pointSelect = UIResourceManager.GetInstance().GetPointSelectSprite();
		pointUnSelect = UIResourceManager.GetInstance().GetPointUnSelectSprite();
	}

	/// <summary>
	/// 更新选中小圆点
	/// </summary>
	/// <param name="num"></param>
	public void OnUpdateCurrentPageCount(int num)
	{
		// Pages are 1-based: zero, negative numbers or numbers past the existing dots are logged
		// and ignored, and the current highlight stays as it was.
		if (num > pointList.Count || num < 1)
		{
			Debug.Log("OnUpdateCurrentPageCount Error: " + num + "__" + pointList.Count);
			return;
		}

		if (pointCurrent != null)
		{
			pointCurrent.transform.GetComponent<Image>().sprite = pointUnSelect;
			// SetNativeSize resizes the dot to its sprite, so selected and unselected dots can
			// differ in size.
			pointCurrent.transform.GetComponent<Image>().SetNativeSize();
		}

		var go = pointList[num - 1];
		go.transform.GetComponent<Image>().sprite = pointSelect;
		go.transform.GetComponent<Image>().SetNativeSize();
		pointCurrent = go;
	}

	/// <summary>
	/// 更新总小圆点
	/// </summary>
	/// <param name="num"></param>
	public void OnUpdateTotalPageCount(int num)
	{
		float w = 20.0f;
		// Dots are 20 units apart and centred on zero: for 4 pages x starts at -30, giving -30,
		// -10, 10 and 30, and the strip is 10 + 4 × 20 = 90 wide.
		float x = (num - 1) / 2.0f * ( - w);

		rt.sizeDelta = new Vector2(10.0f + num * w, 23.0f);
		for (int i = 0; i < num; i++)
		{
			// Dots are created only when more are needed; extra dots are hidden and reused rather
			// than destroyed.
			if (i >= pointList.Count)
			{
				var go = GameObject.Instantiate(pointGo);
				go.transform.SetParent(transform, false);

				pointList.Add(go);
			}

			pointList[i].SetActive(true);
			pointList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(x + i * w, 0);
		}
		for (int i = num; i < pointList.Count; i++)
		{
			pointList[i].SetActive(false);
		}
	}
}
