/*
 * Reveals one card from an opened supply. Init loads the card's level-1 data, shows its back,
 * marks it new when every copy the player owns came from this opening, and 0.1s later instantiates
 * the quality effect prefabs. There are two reveal paths: OnPlayAnimation scales the card up and
 * then flips it with coroutines, while InitDoTweenerAnimation reparents it and runs move, scale
 * and flip tweens together. Both paths swap the back for the face at 90 degrees and end by
 * starting SupplyOpen.OnCardRotateAnimationEnd on this card. Epic and extra cards add a short
 * scale pop and a second effect before that call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class SupplyCard : MonoBehaviour
{
	private SupplyOpen supplyOpen;
	private CardData data;
	private GameObject cardGo;
	private GameObject othersGo;
	public GameObject checkBtnGo;
	public bool animationOver;
	private Image iconImage;
	private Image bgImage;
	private Image frameImage;
	private Image newImage;
	private Image extCardFrame;
	private Tweener cardDoScaleAni;
	private Tweener cardDoRotateAni;
	private Tweener cardDoMoveAni;
	private Sequence cardNewDoScaleAni;
	private GameObject specialEffctPrefab;
	private GameObject extSpecialEffctPrefab;
	private Text numText;
	private Text nameText;
	private int clickIndex;

	public bool isExtCard;
	public bool isEpicCard;

	/// <summary>
	/// Flip duration for the coroutine path only; the tween path uses allAnimationTime for its
	/// move, scale and flip.
	/// </summary>
	private float rotateTime = 0.8f;
	private float allAnimationTime = 0.4f;
	/// <summary>
	/// The epic or extra pop scales to 1.05 in 0.025s (0.1 × 1/4), then to 0.9 in 0.075s (0.1 ×
	/// 3/4).
	/// </summary>
	private float epicCardScaleTime = 0.1f;
	private float epicOrExtCardEndScale = 0.9f;
	private float epicOrExtMiddleCardEndScale = 1.05f;
	private Ease rotateEase = Ease.Linear;
	private Ease moveEase = Ease.InSine;
	private Ease scaleEase = Ease.Linear;
	/// <summary>
	/// Size the card reaches before it flips or pops, in both paths.
	/// </summary>
	private float endScale = 0.85f;
	private float scaleTime = 0.8f;
	private float autoOpenTime = 5f;
	private float delayTime = 0.05f;
	private float epicCardDelayTime = 0.05f;

	void Awake ()
	{
		cardGo = GameUtility.FindDeepChild (this.gameObject, "Card").gameObject;
		othersGo = GameUtility.FindDeepChild (this.gameObject, "Others").gameObject;
		checkBtnGo = GameUtility.FindDeepChild (this.gameObject, "Button-Check").gameObject;

		iconImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-Icon");
		bgImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-Bg");
		frameImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-Frame");
		newImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-New");
		extCardFrame = GameUtility.FindDeepChild<Image> (this.gameObject, "extCardFrame");
		numText = GameUtility.FindDeepChild<Text> (this.gameObject, "Text-Num");
		nameText = GameUtility.FindDeepChild<Text> (this.gameObject, "Text-Name");
		EventTriggerListener.OnClickAdd (checkBtnGo, OnCheckClick);
	}

	public void Init (int cardID, int num, SupplyOpen sp)
	{
		supplyOpen = sp;
		// The card data is always requested at level 1.
		data = GamePlayData.GetInstance ().GetCardData (cardID, 1);

		if (data.genericData.cardQuality == CardQuality.Epic) {
			isEpicCard = true;
		} else {
			isEpicCard = false;
		}
			
		iconImage.sprite = UIResourceManager.GetInstance ().GetCardIconSprite (data.genericData.name2);

		frameImage.sprite = UIResourceManager.GetInstance ().GetSupplyCardFrameSprite (data.genericData.raceType, data.genericData.cardQuality);
		// The card starts with its back showing and its face frame hidden; the flip tweens swap
		// the two once they pass 90 degrees.
		bgImage.gameObject.SetActive (true);
		frameImage.gameObject.SetActive (false);
		numText.text = "x" + num;
		nameText.text = data.genericData.name;

		// The card counts as new when the player's total equals the amount just granted and the
		// card is at level 1. Getting 2 while owning 2 marks it new; owning 5 does not.
		if (GamePlayData.GetInstance ().GetPlayerCardNum (cardID) == num && GamePlayData.GetInstance ().GetPlayerCardLevel (cardID) == 1) {
			newImage.gameObject.SetActive (true);
			GamePlayData.GetInstance ().EquipCardByAuto (data.genericData.raceType, cardID, data);
			if (!GamePlayData.GetInstance ().IsNeedGuide ()) {
			}
			EventDispatcher.GetInstance ().MainEventManager.TriggerEvent<int> ("event_newcard_have", cardID);
		} else {
			newImage.gameObject.SetActive (false);
		}

		cardGo.SetActive (true);
		othersGo.SetActive (false);
		checkBtnGo.gameObject.SetActive (false);
		animationOver = false;
		// The card's own button stays disabled throughout the reveal.
		transform.GetComponent<Button> ().enabled = false;

		// The effect prefabs exist only after this delay, and the scale completion in the tween
		// path activates them, so the reveal must not finish sooner.
		GameUtility.GetInstance ().DelayTime (0.1f, () => {
			LoadSpecialEffectsFromResouces ();
		});
	}

	public void OnPlayAnimation ()
	{
		transform.GetComponent<Button> ().enabled = false;
		AudioManager.defaultManager.PlayEffect (EffectType.Game_end_reward);
		StartCoroutine (InitAnimation ());
	}

	public void InitDoTweenerAnimation (GameObject newParent, int count)
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Game_end_reward);
		// With worldPositionStays true, the card keeps its on-screen spot after reparenting, so
		// the move tween animates from there to the new parent's origin. Cards from the fifth
		// onward reparent and start 0.11s later.
		if (count < 5) {
			this.gameObject.transform.SetParent (newParent.transform, true);
			//当超过四张卡牌时 第五张卡牌需要重置位置，因为这里动画播放时要考虑第五张之后规则不变
			if (count > 3) {
				this.gameObject.transform.localPosition = new Vector3 (-413, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
			}        
			InitAllAnimation ();
		} else if (count >= 5) {
			GameUtility.GetInstance ().DelayTime (0.11f, () => {
				this.gameObject.transform.SetParent (newParent.transform, true);
				InitAllAnimation ();
			});
		}
	}

	private void InitAllAnimation ()
	{
		InitMoveAnimation ();
		InitScaleAnimation ();
		InitRotateAnimation ();
	}

	private void InitMoveAnimation ()
	{
		// Vector3.zero is in the new parent's local space, so every card converges on the parent's
		// origin.
		cardDoMoveAni = this.gameObject.transform.DOLocalMove (Vector3.zero, allAnimationTime);
		cardDoMoveAni.SetEase (moveEase);
		cardDoMoveAni.SetAutoKill (true);
		cardDoMoveAni.PlayForward ();
	}

	private void InitScaleAnimation ()
	{
		cardDoScaleAni = cardGo.transform.DOScale (endScale, allAnimationTime);
		cardDoScaleAni.SetEase (scaleEase);
		cardDoScaleAni.SetAutoKill (false);
		cardDoScaleAni.PlayForward ();


		// Only this completion notifies SupplyOpen in the tween path. Plain cards activate their
		// effect and notify at once; epic or extra cards wait delayTime, pop from 0.85 to 1.05 to
		// 0.9, show the second effect when the pop starts, then notify after epicCardDelayTime.
		cardDoScaleAni.OnComplete (() => {
			if (isEpicCard || isExtCard) {
				specialEffctPrefab.gameObject.SetActive (true);
				//延时此阶段播放动画让卡牌位置不立即重合  再做动画
				GameUtility.GetInstance ().DelayTime (delayTime, () => {
					cardNewDoScaleAni = DOTween.Sequence ();
					Tweener cardScaleTwenner = cardGo.transform.DOScale (Vector3.one * epicOrExtMiddleCardEndScale, epicCardScaleTime * 1 / 4);
					Tweener cardScaleTwennerSecond = cardGo.transform.DOScale (Vector3.one * epicOrExtCardEndScale, epicCardScaleTime * 3 / 4);
					cardScaleTwenner.SetEase (scaleEase);
					cardScaleTwennerSecond.SetEase (scaleEase);
					cardNewDoScaleAni.Append (cardScaleTwenner);
					cardNewDoScaleAni.Append (cardScaleTwennerSecond);
					cardNewDoScaleAni.SetEase (scaleEase);
					cardNewDoScaleAni.PlayForward ();
					// extSpecialEffctPrefab is created only for extra or epic cards, which matches
					// the condition that leads here.
					cardNewDoScaleAni.OnPlay (() => {
						extSpecialEffctPrefab.gameObject.SetActive (true); 
					});
					cardNewDoScaleAni.OnComplete (() => {
						if (isEpicCard || isExtCard) {
							GameUtility.GetInstance ().DelayTime (epicCardDelayTime, () => {
								// The coroutine runs on this card's MonoBehaviour, so disabling
								// this card stops it.
								StartCoroutine (supplyOpen.OnCardRotateAnimationEnd ());
							});
						}
					});
				});

			} else {
				specialEffctPrefab.gameObject.SetActive (true);
				StartCoroutine (supplyOpen.OnCardRotateAnimationEnd ());
			}
		});
	}

	private void InitRotateAnimation ()
	{
		cardDoRotateAni = cardGo.transform.DOLocalRotate (new Vector3 (0f, 180f, 0f), allAnimationTime);
		cardDoRotateAni.SetEase (rotateEase);
		cardDoRotateAni.SetAutoKill (true);
		// This runs every frame of the flip, but the bgImage check makes the face swap happen
		// once, on the first frame at or past 90 degrees.
		cardDoRotateAni.OnUpdate (() => {
			if (bgImage.gameObject.GetActive ()) {
				if (cardGo.transform.localRotation.eulerAngles.y >= 90) {
					bgImage.gameObject.SetActive (false);
					frameImage.gameObject.SetActive (true);
					if (isExtCard) {
						extCardFrame.gameObject.SetActive (true);
					} 
				}
			}
		});
		// The flip and the scale both last allAnimationTime; this completion only reveals the
		// extra UI and sets animationOver, because the scale completion sends the SupplyOpen
		// notification.
		cardDoRotateAni.OnComplete (() => {
			othersGo.SetActive (true);
			animationOver = true;
		});
	}

	IEnumerator InitAnimation ()
	{
		// The card grows from zero to endScale over scaleTime, and the flip begins only after that
		// wait, so a reveal on this path takes about 1.6s.
		cardGo.transform.localScale = Vector3.zero;

		yield return new WaitForSeconds (0.001f);
		TweenAnimation.ScaleTo (cardGo.transform, endScale, scaleTime, scaleEase, null);
		yield return new WaitForSeconds (scaleTime);
		StartCoroutine (DoAnimation ());
	}

	IEnumerator DoAnimation ()
	{
		Tweener rotateTween = cardGo.transform.DOLocalRotate (new Vector3 (0f, 180f, 0f), rotateTime);
		rotateTween.SetEase (rotateEase);
		// The face swap works the same way as in InitRotateAnimation.
		rotateTween.OnUpdate (() => {
			if (bgImage.gameObject.GetActive ()) {
				if (cardGo.transform.localRotation.eulerAngles.y >= 90) {
					bgImage.gameObject.SetActive (false);
					frameImage.gameObject.SetActive (true);
					if (isExtCard) {
						extCardFrame.gameObject.SetActive (true);
					} 
				}
			}
		});
		// The wait uses the tween's duration rather than its completion callback; this path never
		// activates the effect prefabs.
		yield return new WaitForSeconds (rotateTime);
		othersGo.SetActive (true);
		animationOver = true;
		StartCoroutine (supplyOpen.OnCardRotateAnimationEnd ());
	}

	void LoadSpecialEffectsFromResouces ()
	{
		CardQuality cardLevel = data.genericData.cardQuality;
		// The effect prefab is looked up by the quality enum's name. It sits at z = -100 in front
		// of the card and stays inactive until the reveal turns it on.
		specialEffctPrefab = Instantiate (UIResourceManager.GetInstance ().GetSupplySpecialEffects (cardLevel.ToString ())) as GameObject;
		specialEffctPrefab.transform.SetParent (this.gameObject.transform, false);
		specialEffctPrefab.transform.localScale = Vector3.one;
		specialEffctPrefab.transform.localPosition = new Vector3 (0f, 3f, -100f);
		specialEffctPrefab.gameObject.SetActive (false);
	
		// The second effect is created only for extra or epic cards, the same cards that get the
		// scale pop.
		if (isExtCard || cardLevel == CardQuality.Epic) {
			extSpecialEffctPrefab = Instantiate (UIResourceManager.GetInstance ().GetSupplySpecialEffects ("Ext")) as GameObject;
			extSpecialEffctPrefab.transform.SetParent (this.gameObject.transform, false);
			extSpecialEffctPrefab.transform.localScale = Vector3.one;
			extSpecialEffctPrefab.transform.localPosition = new Vector3 (0f, 3f, -100f);
			extSpecialEffctPrefab.gameObject.SetActive (false);
		}

	}

	void OnCheckClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		// Opens the card detail window for this card's generic ID; Init hides the check button.
		UIMainController.GetInstance ().Push (UIType.CardDetail);
		((CardDetail)UIWindowManager.GetInstance ().GetWindow (UIType.CardDetail)).GetComponent<CardDetail> ().Init (data.genericData.id);
	}


}
