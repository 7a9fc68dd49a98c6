/*
 * Scrolls roll-type announcements across this object's rect one at a time, highest priority first,
 * looping without end. SetAnnouncement copies and sorts the entries and stops any running scroll.
 * Start or Resume then launches RollingCoroutine, which places each text past the right edge and
 * hands movement to Update until it reaches endPosX, then waits delayTime before showing the next
 * entry. pauseEnable freezes movement in Update, while the coroutine only ends through
 * StopAllCoroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class RollAnnouncement : MonoBehaviour 
{
    public float rollSpeed = 200.0f;
    public float delayTime = 0.5f;

    private Text contentText;
    private List<AnnouncementData> dataList;

    private bool rollEnable;
    private bool pauseEnable;
    private float endPosX;

    private void Awake()
    {
        contentText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Content");
    }

    private void Update()
    {
        if (pauseEnable)
        {
            return;
        }

        if (rollEnable)
        {
            contentText.transform.Translate(Vector3.left * Time.deltaTime * rollSpeed);
            // Reaching the end clears rollEnable, which releases the coroutine's wait loop.
            if (contentText.transform.localPosition.x <= endPosX)
            {
                rollEnable = false;
            }
        }
    }

    private IEnumerator RollingCoroutine()
    {
        contentText.text = string.Empty;
        rollEnable = false;
        var count = 0;
        while (true)
        {
            contentText.gameObject.SetActive(true);
            // count modulo the list size cycles through the entries, so the list must hold at
            // least one entry before the coroutine starts.
            contentText.text = dataList[count % dataList.Count].content;
            // The new text is parked far outside the view for one frame, and its size is read only
            // after that frame.
            contentText.transform.localPosition = new Vector3(Screen.width * 1000, contentText.transform.localPosition.y, contentText.transform.localPosition.z);
            yield return 0;

            // Start x is half the container width plus half the text width, and the end is its
            // negative. For example, a container of 800 and a text of 300 give a start of 550 and
            // an end of -550, fully outside on both sides with centered pivots.
            contentText.transform.localPosition = new Vector3(GameUtility.GetRectTransformSize(transform).x * 0.5f + GameUtility.GetRectTransformSize(contentText.transform).x * 0.5f, contentText.transform.localPosition.y, contentText.transform.localPosition.z);
            endPosX = -contentText.transform.localPosition.x;
            rollEnable = true;
            while (rollEnable)
            {
                yield return 0;
            }
            contentText.gameObject.SetActive(false);
            yield return new WaitForSeconds(delayTime);
            count++;
        }
    }

    public void OnEnter()
    {
        StartCoroutine(RollingCoroutine());
    }

    public void OnExit()
    {
        StopAllCoroutines();
    }

    public void SetAnnouncement(List<AnnouncementData> announcemendDataList)
    {
        if (dataList == null)
        {
            dataList = new List<AnnouncementData>();
        }
        dataList.Clear();
        foreach (var data in announcemendDataList)
        {
            if (data.type != AnnouncementType.Roll)
            {
                continue;
            }
            var temp = new AnnouncementData();
            temp.priority = data.priority;
            // Newlines are removed so each announcement scrolls as a single line.
            temp.content = data.content.Replace(System.Environment.NewLine, string.Empty);
            temp.type = data.type;
            dataList.Add(temp);
        }
        // Comparing d2 to d1 sorts by descending priority. List.Sort is not stable, so entries
        // with equal priority may change order.
        dataList.Sort((d1, d2) => { return d2.priority.CompareTo(d1.priority); });

        StopAllCoroutines();
        // Movement stays frozen until Start or Resume clears this flag.
        pauseEnable = true;
    }

    /// <summary>
    /// This is also Unity's start callback, so it runs once on its own when the component first
    /// starts.
    /// </summary>
    public void Start()
    {
        pauseEnable = false;
        this.gameObject.SetActive(true);
        StartCoroutine(RollingCoroutine());
    }

    public void Pause()
    {
        pauseEnable = true;
        this.gameObject.SetActive(false);
    }

    public void Resume()
    {
        pauseEnable = false;
        this.gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(RollingCoroutine());
    }
}
