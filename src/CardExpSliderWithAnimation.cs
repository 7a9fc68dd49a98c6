/*
 * Experience bar with the same child layout as CardExpSlider, plus an arrow image with a
 * DOTweenAnimation. UpdateSlider here only records the values and resets the bars, and
 * UpdateFullLevel switches to the full-level marker.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardExpSliderWithAnimation : MonoBehaviour
{
    private Slider expSlider1;
    private Slider expSlider2;
    private Text expText1;
    private Text expText2;
    private bool isMinus = false;
    private bool isHpShake = false;
    private bool isExpShake = false;
    private bool isCanKeepAnimation = false;
    private GameObject fullLevelGo;
    private DOTweenAnimation arrowDoTweenAni = null;
    private DOTweenAnimation hpDotweenAni = null;
    private DOTweenAnimation expDotweenAni = null;
    private Image image_ExpIcon = null;
    
    private float num1;
    private float num2;


    private void Awake()
    {
        expSlider1 = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Exp1");
        expSlider2 = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Exp2");
        image_ExpIcon = GameUtility.FindDeepChild<Image>(gameObject, "imageArrow");
        expText1 = GameUtility.FindDeepChild<Text>(gameObject, "Text-Exp1");
        expText2 = GameUtility.FindDeepChild<Text>(gameObject, "Text-Exp2");
        // All three animation fields reference the same DOTweenAnimation component on the
        // "imageArrow" image.
        arrowDoTweenAni = image_ExpIcon.GetComponent<DOTweenAnimation>();
        hpDotweenAni = image_ExpIcon.GetComponent<DOTweenAnimation>();
        expDotweenAni = image_ExpIcon.GetComponent<DOTweenAnimation>();
        fullLevelGo = GameUtility.FindDeepChild(gameObject, "FullLevel").gameObject;
    }

    /// <summary>
    /// Stores both values and sets the first slider to empty and the second to full. Neither text
    /// nor any object's visibility is changed here, and the two flags are only set.
    /// </summary>
    public void UpdateSlider(float num1, float num2)
    {
        this.num1 = num1;
        this.num2 = num2;
        expSlider1.value = 0;
        expSlider2.value = 1;
        Debug.Log(num1+"   "+num2);
        isCanKeepAnimation = true;
        isMinus = true;
    }

    /// <summary>
    /// Hides both bars and texts and shows only the full-level marker, as CardExpSlider does.
    /// </summary>
    public void UpdateFullLevel()
    {
        expSlider1.gameObject.SetActive(false);
        expSlider2.gameObject.SetActive(false);
        expText1.gameObject.SetActive(false);
        expText2.gameObject.SetActive(false);
        fullLevelGo.SetActive(true);
    }
}
