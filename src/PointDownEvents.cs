/*
 * When the pointer goes down on this exact object, fades the novice guide panel's RawImage to
 * alpha 199/255 over half a second with linear easing. Nothing happens while in the game scene or
 * at guide step 6.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class PointDownEvents : MonoBehaviour,IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter == gameObject)
        {
            if (NoviceGuide.isInTheGameScene || GamePlayData.GetInstance().GetNoviceGuideId() == 6)
            {
                return;
            }
            var tween = NoviceGuide.instance.guidePanelImage.GetComponent<RawImage>().DOFade(199 / 255.0f, 0.5f).SetEase(Ease.Linear);
            tween.PlayForward();
        }
    }
}
