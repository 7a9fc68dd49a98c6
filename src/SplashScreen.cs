/*
 * Plays the splash animation while the Loading scene loads in the background, then lets that scene
 * activate. Start runs two coroutines: one begins the load with activation held back, the other
 * fades in the logo, scales and slides the images, plays the UMovie, fades to black and finally
 * allows activation, about 3.9 seconds after Start (0.2 + 0.8 + 0.7 + 1.5 + 0.7).
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;


public class SplashScreen : MonoBehaviour {

	Image blackImage;

	Image fenmebexImage;
	Image flyImage;
	UMovie flyAni;

	AsyncOperation async;

	void Awake(){
		blackImage=gameObject.FindDeepChild<Image> ("Image-Black");
		fenmebexImage = gameObject.FindDeepChild<Image> ("Image-Fenmebex");
		flyImage = gameObject.FindDeepChild<Image> ("Image-Fly");
		flyAni = flyImage.transform.GetComponent<UMovie> ();
	}

	// Use this for initialization
	void Start () {
		// StartLoadingPrepare runs synchronously up to its first yield, so async is assigned
		// before StartAnimation ever reads it.
		StartCoroutine (StartLoadingPrepare());
		StartCoroutine (StartAnimation());
	}

	IEnumerator StartAnimation(){
		yield return new WaitForSeconds (0.2f);
		fenmebexImage.DOFade (1, 0.5f);
		yield return new WaitForSeconds (0.8f);
		TweenAnimation.ScaleTo (flyImage.transform, 1, 0.4f, Ease.OutQuad);
		TweenAnimation.LocalMoveTo (fenmebexImage.transform, new Vector3(75,0,0), 0.5f, Ease.OutQuad);
		yield return new WaitForSeconds (0.7f);
		flyAni.StartPlay ();
		yield return new WaitForSeconds (1.5f);
		blackImage.DOFade (1, 0.7f);
		yield return new WaitForSeconds (0.7f);
		async.allowSceneActivation = true;
	}

	IEnumerator StartLoadingPrepare(){
		async = SceneManager.LoadSceneAsync ("Loading");
		//此处必须赋为false，防止加载完自动切换
		async.allowSceneActivation = false;
		yield return async;
	}
}
