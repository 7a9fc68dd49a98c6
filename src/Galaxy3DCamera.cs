/*
 * Moves a camera by local-position tweens: Init snaps it to initPos, MoveToInitPos tweens back
 * over 0.5 s, and MoveToStar tweens to the star's local position offset by (1, 0, -3).
 */
using UnityEngine;
using DG.Tweening;

public class Galaxy3DCamera : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 initPos;

    public void Init()
    {
        transform.localPosition = initPos;
    }

    public void MoveToInitPos()
    {
        transform.DOLocalMove(initPos, 0.5f);
    }

    public void MoveToStar(Star star)
    {
        transform.DOLocalMove(star.transform.localPosition + new Vector3(1, 0, -3), 0.5f);
    }

}
