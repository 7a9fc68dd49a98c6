/*
 * Switches a race button between a locked and an unlocked look. Awake caches the icon, lock and
 * description children, and SetLockState sets the text and repositions the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceButton : MonoBehaviour
{

    private Transform raceIconTf;
    private Transform lockIconTf;
    private Text desText;

    private void Awake()
    {
        raceIconTf = GameUtility.FindDeepChild(gameObject, "Image-Icon");
        lockIconTf = GameUtility.FindDeepChild(gameObject, "Image-Lock");
        desText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Des");
    }

    public void SetLockState(bool islock, string content)
    {
        desText.text = content;

        // Locked shrinks the icon to 0.85 scale, lifts it to y 125 and shows the lock; unlocked
        // restores scale 1 at y 95 and hides the lock.
        if (islock)
        {
            raceIconTf.localScale = Vector3.one * 0.85f;
            raceIconTf.localPosition = new Vector3(0, 125, 0);
            lockIconTf.gameObject.SetActive(true);
        }
        else
        {
            raceIconTf.localScale = Vector3.one;
            raceIconTf.localPosition = new Vector3(0, 95, 0);
            lockIconTf.gameObject.SetActive(false);
        }
    }

}
