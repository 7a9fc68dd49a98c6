/*
 * Rebuilds the scrolling leaderboard list for one season. It deletes the old rows, creates one
 * RankItem per entry spaced itemHeight apart, and sizes the content to fit them. GetItemCount
 * reports how many rows were built.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankPanel : MonoBehaviour {

    int itemCount;

    public float itemHeight = 100; 

    void Awake() {
        
    }
    
    public void OnUpdateSeason(int index) {
        // Reset before the range check, so an out-of-range index leaves an empty list with a count
        // of 0.
        itemCount = 0;
        RankData rd = GamePlayData.GetInstance().GetRankData();
        int seasonCount = rd.seasonDataList.Count;
        GameUtility.DeleteAll(transform);
        if(index >= 0 && index < seasonCount) {
            List<RankItemData> datalist = rd.seasonDataList[index].itemDataList;
            GameObject itemPrefab = UIResourceManager.GetInstance().GetRankItemPrefab();
            itemCount = datalist.Count;
            // Content height is the larger of rows times itemHeight and the parent's height; for
            // example, 3 rows at 100 give 300 unless the parent is taller.
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(transform.GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(datalist.Count * itemHeight, GameUtility.GetRectTransformSize(transform.parent).y));
            for(int i = 0; i < datalist.Count; i++) {
                GameObject newItem = Instantiate(itemPrefab);
                newItem.transform.SetParent(transform, false);
                // The row centre is at -(i + 0.5) * itemHeight; with a height of 100, row 0 sits
                // at -50 and row 1 at -150.
                newItem.transform.localPosition = new Vector2(0, (0.5f - i)*itemHeight - itemHeight);
                newItem.transform.GetComponent<RankItem>().Init(datalist[i]);
            }
            transform.localPosition = new Vector2(0, UnityEngine.Screen.height * -10);
        }
    }

    public int GetItemCount() {
        return itemCount;
    }
}
