/*
 * Shows a short-lived text tip: on creation it moves itself under the front UI root, and Init
 * fills in the text, plays the attached DOTween animation and then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DoMoveTips : MonoBehaviour {

    //动态属性-------------------------------------------------------------
    Text contentTips;
    public float fadeTimer = 2.2f;
    Tweener doFade;
    Transform uiFront;

    DOTweenAnimation doTweenAnimation;

    // Use this for initialization
    void Awake () {

        contentTips = GameUtility.FindDeepChild<Text>(this.gameObject,"contentText");
        doTweenAnimation = this.gameObject.GetComponent<DOTweenAnimation>();

        uiFront = GameObject.Find("UI/UIRootFront").transform;

        // Passing false keeps local values, which are then reset so the tip sits at the root's
        // origin at unit scale.
        this.gameObject.transform.SetParent(uiFront.transform, false);
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;
    }

    #region 动态方法------------------------------------------------------
    public void Init(string content) {
        StartCoroutine(DoFadeTime(content));
    }

    IEnumerator DoFadeTime(string content)
    {
        yield return new  WaitForSeconds(0.2f);
        contentTips.text = content;
        // As the last sibling it draws above the root's other children.
        this.gameObject.transform.SetAsLastSibling();
        doTweenAnimation.DOPlay();

        // A 0.5 s tween with the default fadeTimer keeps the tip for 2.7 s.
        yield return new  WaitForSeconds(doTweenAnimation.duration+fadeTimer);

        Destroy(this.gameObject);
    }
    #endregion

}
