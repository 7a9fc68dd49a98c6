using UnityEngine;
using UnityEngine.UI;

public class CardListScrollView : MonoBehaviour
{
	/// <summary>
	/// These fields are never assigned in this class.
	/// </summary>
	private ScrollRect rect;

	private GameObject leftArrow;						//左箭头
	private GameObject rightArrow;						//右箭头

	private Canvas canvas;								//画布

	// Use this for initialization
	void Start ()
	{

	}
	// Update is called once per frame
	void Update ()
	{

	}
}
