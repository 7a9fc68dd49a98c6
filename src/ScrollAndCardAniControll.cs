/*
 * Tells CardController when a drag starts on this object; the end of a drag is received but
 * nothing is done with it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollAndCardAniControll : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    private float startDragTime;
    private float endDragTime;

    public void OnBeginDrag(PointerEventData eventData)
    {
        CardController.instance.OnDragRectPanel();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
