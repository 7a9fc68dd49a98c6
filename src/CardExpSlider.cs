/*
 * Shows an experience bar from a current and required value, as "current / required" text over one
 * of two slider and text pairs, or a full-level marker instead of both.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardExpSlider : MonoBehaviour
{
    private Slider expSlider1;
    private Slider expSlider2;
    private Text expText1;
    private Text expText2;
    private GameObject fullLevelGo;

    private void Awake()
    {
        expSlider1 = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Exp1");
        expSlider2 = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Exp2");
        expText1 = GameUtility.FindDeepChild<Text>(gameObject, "Text-Exp1");
        expText2 = GameUtility.FindDeepChild<Text>(gameObject, "Text-Exp2");
        fullLevelGo = GameUtility.FindDeepChild(gameObject, "FullLevel").gameObject;
    }

    public void UpdateSlider(float num1, float num2)
    {
        // When current meets or exceeds required, the second slider and text pair is used,
        // otherwise the first. For example, 30 and 100 give the first pair with value 0.3 and the
        // text "30 / 100"; 120 and 100 give the second pair with ratio 1.2.
        if (num1 >= num2)
        {
            fullLevelGo.SetActive(false);
            expSlider1.gameObject.SetActive(false);
            expSlider2.gameObject.SetActive(true);
            expText1.gameObject.SetActive(false);
            expText2.gameObject.SetActive(true);
            expSlider2.value = num1 / num2;
            // "f0" rounds to whole numbers, so 12.6 shows as "13".
            expText2.text = num1.ToString("f0") + " / " + num2.ToString("f0");
        }
        else
        {
            fullLevelGo.SetActive(false);
            expSlider1.gameObject.SetActive(true);
            expSlider2.gameObject.SetActive(false);
            expText1.gameObject.SetActive(true);
            expText2.gameObject.SetActive(false);
            expSlider1.value = num1 / num2;
            expText1.text = num1.ToString("f0") + " / " + num2.ToString("f0");
        }

    }

    public void UpdateFullLevel()
    {
        expSlider1.gameObject.SetActive(false);
        expSlider2.gameObject.SetActive(false);
        expText1.gameObject.SetActive(false);
        expText2.gameObject.SetActive(false);
        fullLevelGo.SetActive(true);
    }

}
