/*
 * Switches the title between a matching state, with five dots that cycle while waiting, and a
 * completed state. Awake caches the parts. Init and OnMatchComplete toggle the light and font
 * images between the two states. Update animates the dots only while the matching font is active.
 */
using UnityEngine;

public class MatchTitle : MonoBehaviour {
    
	private GameObject lightMatchingGo, lightCompleteGo, matchingGo, completeGo;
	private GameObject[] dotGo;

	private void Awake ()
	{
		lightMatchingGo = GameUtility.FindDeepChild(gameObject, "Image-LightMatching").gameObject;
		lightCompleteGo = GameUtility.FindDeepChild(gameObject, "Image-LightComplete").gameObject;
		matchingGo = GameUtility.FindDeepChild(gameObject, "Image-FontMatching").gameObject;
		completeGo = GameUtility.FindDeepChild(gameObject, "Image-FontComplete").gameObject;
		// Expects children named Image-Dot1 to Image-Dot5.
		dotGo = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			dotGo[i] = GameUtility.FindDeepChild(gameObject, "Image-Dot" + (i + 1)).gameObject;
		}
	}

	private void Update ()
	{
		if (matchingGo.GetActive())
		{
			// n steps 1.8 times a second and cycles through 0 to 5 lit dots. At Time.time 2.0, n =
			// 3 and 3 % 6 = 3, so dots 1 to 3 show. At 3.4, n = 6 gives 0, so all dots hide.
			int n = (int) (Time.time * 1.8);
			for (int i = 0; i < dotGo.Length; i++)
			{
				dotGo[i].SetActive(i < n % (dotGo.Length + 1));
			}
		}
	}

	public void Init ()
	{
        Debug.Log("MatchTitle Init");
		lightMatchingGo.SetActive(true);
		lightCompleteGo.SetActive(false);
		matchingGo.SetActive(true);
		completeGo.SetActive(false);
	}

	public void OnMatchComplete ()
	{
		lightMatchingGo.SetActive(false);
		lightCompleteGo.SetActive(true);
		matchingGo.SetActive(false);
		completeGo.SetActive(true);
	}
}
