using UnityEngine;
using System.Collections.Generic;


public class CardCreatTimer : MonoBehaviour,IEventListener
{
	private CardListUI cardList; //卡片列表


	private bool timerEnable;
	
	private float time;
	private int seconds;

	private int startTime;
	private int intervalTime;

	private bool beltEnable = true;


	void Awake(){
		
		startTime = GamePlayData.GetInstance().wheelStartTime;
		
		// 100 marks that no countdown event has come yet; the first event only sets the interval
		// and leaves belt speed alone.
		intervalTime = 100;
	}
	
	void OnEnable()
	{
		RegisterEvent();
	}
	
	void OnDisable(){
		UnRegisterEvent();
	}
	
	void Update()
	{
		cardList.UpdateCardPosition();
		if(beltEnable){
			cardList.UpdateBeltPosition();
		}


		if (!timerEnable)
			return;
		
		time += Time.deltaTime;
		
		if ((int)time != seconds) {
			SetSeconds((int)time);
		}
	}
	
	void SetSeconds(int num)
	{
		seconds = num;
		
		// Deals a card at startTime and then every intervalTime seconds, e.g. start 5 with
		// interval 10 gives 5, 15, 25. Nothing is dealt before startTime.
		if (seconds == startTime || (seconds > startTime && (seconds - startTime)%intervalTime == 0)) {
			cardList.CreateRandCard();
		}
	}	
	
	
	
	public void RegisterEvent(){
		EventDispatcher.GetInstance().MainEventManager.AddEventListener<int>("event_gametime_countdown", OnGameTimeCountDown);
	}
	
	public void UnRegisterEvent(){
		EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<int>("event_gametime_countdown",OnGameTimeCountDown);
	}
	
	public void OnGameTimeCountDown(int num){
		
		startTime = GamePlayData.GetInstance().wheelStartTime;

		Dictionary<int,int> dic = GamePlayData.GetInstance().wheelIntervalTimeDic;

		int temp = intervalTime;
		// Keeps the value of the last entry, in dictionary enumeration order, whose key is at
		// least num. If none match, the interval stays as it was.
		foreach(KeyValuePair<int,int> pair in dic){
			if(num <= pair.Key){
				temp = pair.Value;
			}
		}

		bool flag = false;
		if(intervalTime != 100){
			// The belt speeds up in inverse proportion to the interval, e.g. going from 10 to 5
			// doubles beltMoveSpeed.
			float moveSpeed = intervalTime*1.0f/temp;
			cardList.beltMoveSpeed *= moveSpeed;
			if(moveSpeed != 1){
				flag = true;
			}
		}
		intervalTime = temp;

		if(flag){
			Manager.getInstance().uiManager.showSpeed();
		}

	}
	
	/// <summary>
	/// Must be called before the first Update, since Update uses cardList without a null check.
	/// </summary>
	public void StartTimer(CardListUI list){
		cardList = list;
		timerEnable = true;
		cardList.beltMoveSpeed = 120;
	}
	
	public void PauseTimer(){
		timerEnable = false;
	}
	
	public void ResumeTimer(){
		timerEnable = true;
	}
	
	public void SetBeltEnable(bool enable){
		beltEnable = enable;
	}
}
