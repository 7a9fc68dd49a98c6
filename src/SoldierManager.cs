/*
 * Keeps the soldiers of both sides in two lists plus a per-team dictionary. changeTarget sets the
 * flag on every element of the two lists. getElementForElementId searches only the dictionary, so
 * an element held only in a list is not found.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Soldier管理者类
/// </summary>
public class SoldierManager
{

	public List<Element> leftSoldierList = new List<Element> ();
	public List<Element> rightSoldierList = new List<Element> ();


	//details
	public Dictionary<TeamType, List<Element>> soldierDic = new Dictionary<TeamType, List<Element>> ();

	/// <summary>
	/// 默认构造函数
	/// </summary>
	public SoldierManager ()
	{

	}
	/// <summary>
	/// 改变元素目标方法
	/// </summary>
	/// <param name="isChange">If set to <c>true</c> 是否更改.</param>
	public void changeTarget (bool isChange)
	{
		foreach (Element element in leftSoldierList) {
			element.changeTarget = isChange;
		}
		foreach (Element element in rightSoldierList) {
			element.changeTarget = isChange;
		}
	}


	public Element getElementForElementId (int elementId)
	{
		foreach (KeyValuePair<TeamType, List<Element>> kv in soldierDic) {
			List<Element> elements = kv.Value;
			for (int i = 0; i < elements.Count; i++) {
				if (elementId == elements [i].elementId) {
					return elements [i];
				}
			}
		}

		// Reached when no team's list holds the id. Otherwise the first match in dictionary
		// enumeration order is returned.
		return null;
	}
}
