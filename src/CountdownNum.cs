/*
 * Shows one countdown digit: Awake hooks the attached tween's completion to destroy this object,
 * and InitWithNum swaps in the sprite for the given number.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CountdownNum : MonoBehaviour
{
    private Image numImage;
    private DOTweenAnimation ani;

    void Awake()
    {
        numImage = transform.GetComponent<Image>();
        ani = transform.GetComponent<DOTweenAnimation>();

        ani.tween.OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }

    public void InitWithNum(int num)
    {
        numImage.sprite = UIResourceManager.GetInstance().GetCountdownNumSprite(num);
    }
}
