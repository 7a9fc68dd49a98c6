/*
 * Holds the star slots of the galaxy prefab and tracks which star is selected, reporting each
 * selection change to Explore. Explore must call Init before any click handler runs, because
 * galaxyData and exploreSpt are set there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Galaxy : MonoBehaviour
{
    private List<GameObject> starList;

    private GameObject starPrefab;

    private Image imageBg;

    private Explore exploreSpt;

    private Star selectStar;

    GalaxyData galaxyData;

    /// <summary>
    /// Children must be named start1 to startN with no gaps up to the child count; otherwise
    /// FindChild returns null and the gameObject access throws.
    /// </summary>
    private void Awake()
    {
        starList = new List<GameObject>();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            starList.Add(this.transform.FindChild("start" + (i + 1)).gameObject);
        }

    }

    public void Init(Explore spt)
    {
        exploreSpt = spt;
        imageBg = this.exploreSpt.transform.FindChild("Image").GetComponent<Image>();
        EventTriggerListener.Get(imageBg.transform.gameObject).onClick = OnOtherClick;
        galaxyData = GamePlayData.GetInstance().GetPlayerGalaxyData();

        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.FindChild("start" + (i + 1)).gameObject.SetActive(false);
        }
        // Each StarData fills the slot with the same index, so the list may not be longer than the
        // slot count. Each Star sits on a nested child that is also named start1.
        for (int i = 0; i < galaxyData.starDataList.Count; i++)
        {
            StarData starData = galaxyData.starDataList[i];
            starList[i].SetActive(true);
            starList[i].transform.FindChild("start1").GetComponent<Star>().Init(starData, i, this);

        }
    }
    /// <summary>
    /// A background click clears the selection on every star that has data, then notifies Explore.
    /// </summary>
    public void OnOtherClick(GameObject go, int pos)
    {
        for (int i = 0; i < galaxyData.starDataList.Count; i++)
        {
            starList[i].transform.FindChild("start1").GetComponent<Star>().setSelectEnable(false);
        }
        Debug.Log("DangqianXingQiu");

        exploreSpt.CallBackFromGalaxy();

    }

    private void Clean()
    {
    }

    public void OnGalaxyClick()
    {

    }

    /// <summary>
    /// Selects one star, clears the rest, then notifies Explore.
    /// </summary>
    public void SetSelectStar(int index)
    {
        starList[index].transform.FindChild("start1").GetComponent<Star>().setSelectEnable(true);
        for (int i = 0; i < galaxyData.starDataList.Count; i++)
        {
            if (i != index)
            {
                starList[i].transform.FindChild("start1").GetComponent<Star>().setSelectEnable(false);
            }
        }
        exploreSpt.CallBackFromGalaxy();
    }
}
