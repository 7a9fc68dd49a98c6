/*
 * Shows the countdown digit sprite chosen by InitWithNum, and the object destroys itself when its
 * DOTweenAnimation completes. Awake caches the Image and hooks the completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LastAttackCountDown : MonoBehaviour {
    private Image numImage;
    private DOTweenAnimation ani;

	// Use this for initialization
	void Awake () {
        numImage = transform.GetComponent<Image>();
        ani = transform.GetComponent<DOTweenAnimation>();
        ani.tween.OnComplete(delegate() {
            Destroy(gameObject);
        });
	}
	
    public void InitWithNum(int num) {
        numImage.sprite = GameSceneResourScript.GetCountdownNumSprite(num);
    }
}
