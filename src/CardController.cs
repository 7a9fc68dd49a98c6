/*
 * Moves cards between the pocket panel and the equip slots, and tracks the one selected card. A
 * click selects or deselects a card. OnEquipCard, through OnCardEquipClick, flies the selected
 * card into the first empty slot of CardEquipPanel, or sets all equipped cards shaking when every
 * slot is full. Clicking a shaking card then swaps it with the selected pocket card through
 * ReplaceCard. Pocket layout changes are delegated to CardPocketPanel, and the static instance is
 * the last controller that ran Awake.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class CardController : MonoBehaviour
{
    public static CardController instance;
    private GameObject selectCard = null;
    private CardEquipPanel cepScript;
    private CardPocketPanel cppScript;
    private GameObject[] cardEquipPanle = new GameObject[8];
    private Card cardScript;

    private void Awake()
    {
       // Fills only the first six entries, with CardEquip1 to CardEquip6 found under the parent
       // object.
       for (int i = 0; i < 6; i++)
        {
            cardEquipPanle[i] = GameUtility.FindDeepChild(transform.parent.gameObject,"CardEquip"+(i+1)).gameObject;
        }
        instance = this;
    }

    public void Init(CardEquipPanel cep,CardPocketPanel cpn)
    {
        cepScript = cep;
        cppScript = cpn;
    }

    public void UpdateCardList()
    {
        selectCard = null;
    }

    public void OnCardClick(GameObject card)
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        Card cardScript = card.transform.GetComponent<Card>();
        OnCardClickEventHandle(cardScript, card);
    }

    /// <summary>
    /// The clicked Card is kept in a field because OnGridAnimationEnd marks that card selected
    /// later.
    /// </summary>
    private void OnCardClickEventHandle(Card cardScript,GameObject card)
    {
        this.cardScript = cardScript;
        // Select and UnSelect are the normal pocket states. Any other state, such as Shaking set
        // on equipped cards when the slots are full, is treated as a swap target.
        if (cardScript.State == CardState.UnSelect || cardScript.State == CardState.Select)
        {
            cepScript.SetAllCardEquipShakeEnable(false);
            if (selectCard != null)
            {
                // The grid pause is decided by the newly clicked card's isChangeParent flag,
                // although the card being deselected is the previous one.
                if (cardScript.isChangeParent)
                {
                    CardPocketPanel.instance.OnPauseGridAnimation();
                }
                selectCard.transform.GetComponent<Card>().SetCardState(CardState.UnSelect);
            }

            if (selectCard != card)
            {
                // Pocket cards start the grid move animation. When the card has changed parent,
                // the Select state waits for OnGridAnimationEnd instead of being set here.
                if (cardScript.isInthePocket)
                {
                    cppScript.GridDoMoveAnimation(cardScript.cardLocalPosition.y, cardScript);
                    if (!cardScript.isChangeParent)
                    {
                        cardScript.SetCardState(CardState.Select);
                    }
                }
                else
                {
                    cardScript.SetCardState(CardState.Select);
                }
                selectCard = card;
            }
            else
            {
                // Clicking the selected card again deselects it.
                selectCard = null;
            }
        }
        else
        {
            cepScript.SetAllCardEquipShakeEnable(false);
            // Swaps the selected pocket card with the clicked equipped card, after
            // SetAllCardEquipShakeEnable(false) has set all equipped cards back to UnSelect.
            ReplaceCard(selectCard, card);
        }
    }

    public void OnGridAnimationEnd()
    {
        cardScript.SetCardState(CardState.Select);
    }

    /// <summary>
    /// Dragging the scroll area cancels any selection and stops the grid animation and slot
    /// shaking.
    /// </summary>
    public void OnDragRectPanel()
    {
        if (selectCard == null)
        {
            return;
        }
        selectCard.transform.GetComponent<Card>().SetCardState(CardState.UnSelect,true);
        cppScript.OnPauseGridAnimation();
        cepScript.SetAllCardEquipShakeEnable(false);
        selectCard = null;
    }

    public void OnCardEquipClick(GameObject card,bool effectEnable=true)
    {
        if (effectEnable)
        {
            AudioManager.defaultManager.PlayEffect(EffectType.Button);

        }
        Debug.Log("当前的卡片种类是：\t" + CardRacePanel.instance.crtCurrent);
        GameObject cardEquip;
        CardData carddata = card.GetComponent<Card>().CardData;
        // Cards of another race than CardRacePanel's currentCRT are ignored without feedback.
        if (carddata.genericData.raceType != CardRacePanel.instance.currentCRT)
        {
            return;
        }

        cardEquip = cepScript.GetEmptyCardEquip();
        if (cardEquip != null)
        {
            EquipCard(card, cardEquip);
        }
        else
        {
            // With no free slot, every equipped card shakes, so the next click on one runs the
            // swap path in OnCardEquipClickEventHandle.
            cepScript.SetAllCardEquipShakeEnable(true);
        }
    }

    private GameObject GetEmptyEquipPanel()
    {
        for (int i = 0; i < cardEquipPanle.Count(); i++)
        {
            if (cardEquipPanle[i].transform.Find("Card") == null && cardEquipPanle[i].transform.Find("Card(Clone)")==null)
            {
                return cardEquipPanle[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Flies the card to the slot over 0.3 s while shrinking it to 0.72 scale.
    /// </summary>
    public void EquipCard(GameObject card,GameObject cardEquip)
    {
        GameObject cardPanel = card.GetComponent<Card>().cardPanel;
        Tween tween1 = card.transform.DOScale(0.72f, 0.3f);
        Tween tween2 = card.transform.DOMove(cardEquip.transform.position, 0.3f);
        card.GetComponent<Card>().isChangeParent = false;
        card.GetComponent<Card>().isInthePocket = false;
        // When the move starts, the card is re-parented under the controller, keeping world
        // position, before its pocket panel is removed. This keeps it on screen while it flies.
        tween2.OnPlay(() =>
         {
             print("EquipBegin");
             selectCard = null;
             card.transform.GetComponent<Card>().State = CardState.UnSelect;
             card.GetComponent<Card>().cardPanel = null;
             card.transform.SetParent(transform, true);
             cppScript.RemoveCardPanel(cardPanel, card);
         });
        // On arrival the card becomes a child of the slot, is marked equipped, and the slot's
        // background image is hidden.
        tween2.OnComplete(() =>
        {
            print("EquipEnd");
            card.transform.SetParent(cardEquip.transform, true);
            card.transform.localScale = new Vector3(0.72f, 0.72f, 0);
            card.GetComponent<Card>().IsEquip = true;
            cepScript.SetEquipEnable(cardEquip, true);
        });
    }

    /// <summary>
    /// cardDown is the selected pocket card and cardUp the equipped card. cardUp takes over
    /// cardDown's pocket panel and pocket flags, and cardDown is cleared of them before it moves
    /// into the slot.
    /// </summary>
    public void ReplaceCard(GameObject cardDown, GameObject cardUp)
    {

        GameObject cardPocket = cardDown.transform.parent.gameObject;
        GameObject cardEquip = cardUp.transform.parent.gameObject;
        cardUp.GetComponent<Card>().cardPanel = cardDown.GetComponent<Card>().cardPanel;
        cardUp.GetComponent<Card>().isChangeParent = cardDown.GetComponent<Card>().isChangeParent;
        cardUp.GetComponent<Card>().isInthePocket = cardDown.GetComponent<Card>().isInthePocket;
        cardDown.GetComponent<Card>().isInthePocket = false;
        cardDown.GetComponent<Card>().isChangeParent = false;
        cardDown.GetComponent<Card>().cardPanel = null;
        cardDown.transform.SetParent(cardEquip.transform, true);
        Tween tween1 = cardDown.transform.DOScale(0.72f, 0.5f);
        // cardDown is already parented to the slot, so moving it to local zero centres it there.
        Tween tween2 = cardDown.transform.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.Linear);
        tween2.OnPlay(() =>
        {
            print("EquipBegin");
            selectCard = null;
            cardDown.transform.GetComponent<Card>().State = CardState.UnSelect;
        });
        tween2.OnComplete(() =>
        {
            print("EquipEnd");
            cardDown.GetComponent<Card>().IsEquip = true;

            cardDown.transform.SetParent(cardEquip.transform, true);
        });

        // cardUp is re-parented under its inherited pocket panel and glides to that panel's
        // centre, where it is unmarked as equipped and set to UnSelect.
        cardUp.transform.SetParent(cardUp.GetComponent<Card>().cardPanel.transform, true);

        Tween tween3 = cardUp.transform.DOScale(0.7f, 0.3f);
        Tween tween4=cardUp.transform.DOLocalMove(Vector3.zero,0.3f);
        tween4.OnComplete(() =>
        {
            cardUp.GetComponent<Card>().IsEquip = false;
            cardUp.transform.localScale = new Vector3(0.72f,0.72f,0);
            cardUp.GetComponent<Card>().SetCardState(CardState.UnSelect,true);
        });
    }

    /// <summary>
    /// Entry point for CardBag's equip action; passing false skips the click sound for this path.
    /// </summary>
    public void OnEquipCard()
    {
        if (selectCard != null)
        {
            OnCardEquipClick(selectCard,false);
        }
    }
           
}
