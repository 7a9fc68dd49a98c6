/*
 * Manages the six equip slots, CardEquip1 to CardEquip6. A slot counts as filled when it has a
 * child named "Card", and its "Image-Bg" child shows only while it is empty. UpdateCardList clears
 * and refills the slots in order, and GetCardEquipIDList reads the ids back in slot order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardEquipPanel : MonoBehaviour
{
    private GameObject[] cardEquipList;
    private CardBag cbScript;
    
    private void Awake()
    {
        cardEquipList = new GameObject[6];
        for (int i = 0; i < cardEquipList.Count(); i++)
        {
            cardEquipList[i] = GameUtility.FindDeepChild(gameObject, "CardEquip"+(i+1)).gameObject;
        }

    }

    public void Init(CardBag cb)
    {
        cbScript = cb;
        // Any card left in a slot is sent back to the pool through CardBag, and every slot is
        // marked empty.
        for (int i = 0; i < cardEquipList.Count(); i++)
        {
            Transform t = cardEquipList[i].transform.Find("Card");
            if (t != null)
            {
                cbScript.CardRecycle(t.gameObject);
            }
            SetEquipEnable(cardEquipList[i], false);
        }
    }

    /// <summary>
    /// Returns the first slot in order 1 to 6 with no "Card" child, or null when all are filled.
    /// </summary>
    public GameObject GetEmptyCardEquip()
    {
        for (int i = 0; i < cardEquipList.Count(); i++)
        {
            if (cardEquipList[i].transform.Find("Card") == null)
            {
                return cardEquipList[i];
            }
        }
        return null;
    }

    public void SetAllCardEquipShakeEnable(bool enable)
    {
        foreach (var item in cardEquipList)
        {
            Transform t = item.transform.Find("Card");
            if (t == null)
            {
                continue;
            }
            if (enable)
            {
                t.GetComponent<Card>().SetCardState(CardState.Shaking);
            }
            else
            {
                t.GetComponent<Card>().SetCardState(CardState.UnSelect);
            }
        }
    }

    /// <summary>
    /// enabled true means the slot holds a card, so the background is hidden.
    /// </summary>
    public void SetEquipEnable(GameObject cardEquip,bool enabled)
    {
        GameUtility.FindDeepChild(cardEquip , "Image-Bg").gameObject.SetActive(!enabled);
        
    }

    /// <summary>
    /// Despite its parameter name, this takes the equipped cards. Card i goes into slot i, so the
    /// list must hold at most six cards.
    /// </summary>
    public void UpdateCardList(List<GameObject> cardPocketList)
    {

        for (int i = 0; i < cardEquipList.Count(); i++)
        {
            Transform t = cardEquipList[i].transform.Find("Card");
            if (t != null)
            {
                cbScript.CardRecycle(t.gameObject);
            }
            SetEquipEnable(cardEquipList[i], false);
        }

        for (int i = 0; i < cardPocketList.Count; i++)
        {
            cardPocketList[i].transform.SetParent(cardEquipList[i].transform, false);
            cardPocketList[i].transform.GetComponent<Card>().ResetWithEquipEnable(true);
            SetEquipEnable(cardEquipList[i], true);
        }
    }

    /// <summary>
    /// 获取已选装备的卡牌id列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetCardEquipIDList()
    {
        List<int> cardEquipIDList = new List<int>();
        for (int i = 0; i < cardEquipList.Count(); i++)
        {
            Transform t = cardEquipList[i].transform.Find("Card");
            if (t == null)
            {
                continue;
            }
            cardEquipIDList.Add(t.GetComponent<Card>().CardData.genericData.id);
        }
        return cardEquipIDList;
    }
}
