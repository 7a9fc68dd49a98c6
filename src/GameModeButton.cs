/*
 * Switches a game-mode button between a locked and an unlocked layout, using positions and icon
 * scales set in the Inspector. SetLockState always sets the description first. It then moves the
 * icon, title and description to the matching positions, shows the lock icon only when locked, and
 * shows the rank text only when unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeButton : MonoBehaviour
{
    /// <summary>
    /// Positions for the locked layout; the lock icon has no unlocked position because it is hidden
    /// then.
    /// </summary>
    public Vector3 iconLockPos;
    public Vector3 lockLockPos;
    public Vector3 titleLockPos;
    public Vector3 desLockPos;

    public Vector3 iconUnlockPos;
    public Vector3 titleUnlockPos;
    public Vector3 desUnlockPos;
    public Vector3 rankUnlockPos;

    /// <summary>
    /// Uniform scale applied to the race icon in each state; e.g. 0.8 sets all three axes to 0.8.
    /// </summary>
    public float iconLockScale;
    public float iconUnlockScale;

    private Transform raceIconTf;
    private Transform lockIconTf;
    private Text titleText;
    private Text rankText;
    private Text desText;

    void Awake()
    {
        raceIconTf = GameUtility.FindDeepChild(gameObject, "Image-Icon");
        lockIconTf = GameUtility.FindDeepChild(gameObject, "Image-Lock");
        titleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        rankText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Rank");
        desText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Des");
    }

    public void SetLockState(bool islock, string content)
    {
        desText.text = content;
        if (islock)
        {
            //Lock State
            raceIconTf.localScale = Vector3.one * iconLockScale;
            lockIconTf.gameObject.SetActive(true);

            raceIconTf.localPosition = iconLockPos;
            lockIconTf.localPosition = lockLockPos;
            titleText.transform.localPosition = titleLockPos;
            desText.transform.localPosition = desLockPos;

            // The rank text is optional, and buttons without it skip the rank steps in both
            // states.
            if (rankText != null)
                rankText.transform.gameObject.SetActive(false);
        }
        else
        {
            //Unlock State
            raceIconTf.localScale = Vector3.one * iconUnlockScale;
            lockIconTf.gameObject.SetActive(false);

            raceIconTf.localPosition = iconUnlockPos;
            titleText.transform.localPosition = titleUnlockPos;
            desText.transform.localPosition = desUnlockPos;

            if (rankText != null)
            {
                rankText.transform.gameObject.SetActive(true);
                rankText.transform.localPosition = rankUnlockPos;
            }
        }
    }
}
