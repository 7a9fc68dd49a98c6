/*
 * Shows explore energy as up to five block images plus a countdown label, polling GamePlayData
 * once a second while enabled. Each poll also broadcasts the energy count as
 * event_exploreenergy_update, which Explore listens for.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExploreEnergy : MonoBehaviour
{
    private Image[] blockImgArr;

    private Text nextUnixText;

    private void Awake()
    {
        blockImgArr = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            blockImgArr[i] = GameUtility.FindDeepChild<Image>(gameObject, "Image-Block" + (i + 1));
        }
        nextUnixText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-NextUnix");
    }

    private void Start()
    {
        int exploreEnergy = 0;
        int cooldSecond = 0;
        GamePlayData.GetInstance().GetPlayerEnergyInfo(out exploreEnergy, out cooldSecond);
        SetEnergy(exploreEnergy);
        nextUnixText.text = "剩余能量：" + exploreEnergy + "(" + SecondsToString(cooldSecond) + ")";
        nextUnixText.gameObject.SetActive(exploreEnergy <= 5);

    }

    private void OnEnable()
    {
        InvokeRepeating("UpdateEnergy", 0, 1.0f);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Formats seconds as zero-padded minutes and seconds, so 125 gives 02 : 05.
    /// </summary>
    private string SecondsToString(int num)
    {
        int minute = num / 60;
        int second = num % 60;

        return (minute.ToString("d2") + " : " + second.ToString("d2"));
    }

    /// <summary>
    /// Shows the first num blocks, so 3 lights blocks 1 to 3. Zero or less hides them all, and
    /// anything above 5 shows them all.
    /// </summary>
    private void SetEnergy(int num)
    {
        for (int i = 0; i < 5; i++)
        {
            blockImgArr[i].gameObject.SetActive(i < num);
        }
    }

    public void UpdateEnergy()
    {
        int exploreEnergy = 0;
        int cooldSecond = 0;
        GamePlayData.GetInstance().GetPlayerEnergyInfo(out exploreEnergy, out cooldSecond);
        SetEnergy(exploreEnergy);
        nextUnixText.text = "剩余能量：" + exploreEnergy + "(" + SecondsToString(cooldSecond) + ")";
        nextUnixText.gameObject.SetActive(exploreEnergy <= 5);
        // At exactly 5 the countdown text is replaced by a full-energy note; above 5 the label is
        // hidden.
        if (exploreEnergy == 5)
        {
            nextUnixText.text = "剩余能量：5（能量已满）";
        }
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent<int>("event_exploreenergy_update", exploreEnergy);
    }
}
