/*
 * Builds and refreshes a unit's on-screen health bar. initBlood instantiates the shared bar prefab
 * under the scene's UI canvas, colours its fill by team, and caches the text and slider.
 * changeBlood later writes "current/total" into that text and the fill fraction into the slider.
 * changeBlood must not run before initBlood, because it uses the references cached there.
 */
using UnityEngine;
using UnityEngine.UI;
using KeepForgotten;

/**
 * Element血量显示组件
 * **/
public class Blood : MonoBehaviour
{
	//Element对象
	public GameObject targetGameObject;
	//血条
	public GameObject bloodGameObject;
	//血量prefab
	private GameObject bloodPrefab;
	//画布
	private Canvas canvas;
	//显示血量文字
	Text num;
	//血条组件
	Slider slider;
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void changeBlood (float currentBlood, float totalBlood)
	{
		num.text = currentBlood.ToString () + "/" + totalBlood.ToString ();
		// Fill is the ratio of current to total health, so 30 of 120 gives 0.25. Float division
		// means a total of 0 yields Infinity or NaN instead of throwing.
		slider.value = currentBlood / totalBlood;
	}

	/// <summary>
	/// 初始化加载血量对象
	/// </summary>
	public GameObject initBlood (float currentBlood, float totalBlood, TeamType teamType)
	{
		bloodPrefab = GameSceneResourScript.bloodPrefab;
		canvas = ManagerBase<KeepForgotten.SceneManager>.Instance.uiRoot;

		bloodGameObject = GameObject.Instantiate (bloodPrefab);

		if (teamType == TeamType.Player1) {
			// Player1 bars are blue. Every other team gets red.
			bloodGameObject.transform.FindChild ("Fill Area/Fill").GetComponent<Image> ().color = Color.blue;
		} else {
			bloodGameObject.transform.FindChild ("Fill Area/Fill").GetComponent<Image> ().color = Color.red;
		}
		bloodGameObject.SetActive (true);
		bloodGameObject.transform.SetParent (canvas.transform, false);
		// Index 0 makes the bar the canvas's first child, so later siblings draw over it.
		bloodGameObject.transform.SetSiblingIndex (0);
		num = bloodGameObject.transform.FindChild ("num").GetComponent<Text> ();
		slider = bloodGameObject.GetComponent<Slider> ();
		num.text = currentBlood.ToString () + "/" + totalBlood.ToString ();
		return bloodGameObject;
	}
}
