using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-match model that Manager creates in Start: it holds the soldier, tower, spawn and home
/// managers and the local player, spawns the cards played, mirrors the master's attack and status
/// messages on the other clients and runs the card cooldowns.
/// </summary>
public class GameManager
{
	public SoldierManager soldierManager;
	/// <summary>
	/// Created by initHome on the master. A non-master client never calls initHome and gets its
	/// HomeManager from Manager.otherPlayerStartGame instead.
	/// </summary>
	public HomeManager homeManager;
	public TowerManager towerManager;
	public SpawnManager spawnManager;
	/// <summary>
	/// The local player, set by PlayerManager when the team lists arrive.
	/// </summary>
	public Player selfPlayer;

	private Manager manager;

	public GameManager (Manager manager)
	{
		this.manager = manager;
		soldierManager = new SoldierManager ();
		towerManager = new TowerManager ();
		spawnManager = new SpawnManager ();
	}

	/// <summary>
	/// Master only (Manager.startGame): builds both bases.
	/// </summary>
	public void initHome ()
	{
		if (homeManager == null) {
			homeManager = new HomeManager ();
		}
		homeManager.initHome ();
	}

	/// <summary>
	/// Master only (Manager.startGame): builds the towers the map put into the TowerEditor lists.
	/// Runs once per match, as TowerManager.initTowers allows.
	/// </summary>
	public void initTower ()
	{
		towerManager.initTowers ();
	}

	/// <summary>
	/// Hands the spawn manager both sides' build lists and spawn points.
	/// </summary>
	public void startProductSoldier ()
	{
		spawnManager.leftSpawnPosition = manager.leftSpawnPosition;
		spawnManager.rightSpawnPosition = manager.rightSpawnPosition;
		spawnManager.leftBuildList = getBuildList (manager.playerManager.leftPlayer);
		spawnManager.rightBuildList = getBuildList (manager.playerManager.rightPlayer);
	}

	List<CardBase> getBuildList (List<Player> players)
	{
		List<CardBase> buildList = new List<CardBase> ();
		foreach (Player player in players) {
			// The AI player is built without a build list.
			if (player.buildList != null) {
				buildList.AddRange (player.buildList);
			}
		}
		return buildList;
	}

	/// <summary>
	/// The data of every card, by card id: the opponent's, the AI's and the neutral waves' cards are
	/// looked up here too. loadBullet has filled each card's prefabs.
	/// </summary>
	public Dictionary<int, CardPlayData> getBuildingListInfo ()
	{
		return GamePlayData.GetInstance ().getAllCardData ();
	}

	/// <summary>
	/// Master only (the OnPlayerUseCard RPC): the player who played the card builds it and the spawn
	/// manager of its side uses it, which spawns the soldiers or casts the magic.
	/// </summary>
	public void productSoldier (int playerId, int cardId, Vector3 pos, int cardLevel, int useCardActionType, int roadElementId)
	{
		Player player;
		if (!manager.playerManager.playerList.TryGetValue (playerId, out player)) {
			Debug.LogWarning ("productSoldier: no player " + playerId + " for card " + cardId);
			return;
		}
		player.addCard (playerId, cardId, pos, cardLevel, useCardActionType, roadElementId);
	}

	/// <summary>
	/// Other clients (the OnBeAttack RPC): the attacker takes the target the master gave it, so its
	/// bullets and effects fly there, and the target plays its hit reaction unless it is attacking.
	/// </summary>
	public void beAttackSync (int attackerId, int targetId)
	{
		Element attacker = soldierManager.getElementForElementId (attackerId);
		if (attacker == null) {
			return;
		}
		Element target = soldierManager.getElementForElementId (targetId);
		if (target == null) {
			target = getEnemyHome (targetId, attacker.teamType);
		}
		if (target == null || target.modelObject == null) {
			return;
		}
		attacker.target = target;
		attacker.targetPos = target.modelObject.transform.localPosition;
		if (target.spriteAnimator != null && !target.spriteAnimator.GetBool ("attack")) {
			target.spriteAnimator.SetBool ("beattack", true);
			target.spriteAnimator.SetBool ("aidl", false);
		}
	}

	/// <summary>
	/// Bases are not in soldierDic: one of another team with the id is looked up in homeDic.
	/// </summary>
	Element getEnemyHome (int elementId, TeamType teamType)
	{
		if (homeManager == null) {
			return null;
		}
		foreach (KeyValuePair<TeamType, List<Home>> item in homeManager.homeDic) {
			if (item.Key == teamType) {
				continue;
			}
			foreach (Home home in item.Value) {
				if (home.elementId == elementId) {
					return home;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Other clients (the OnSoldierStatusChange RPC): sets the unit's status (a SoldierStatus) and
	/// its animation, as the sync stream does.
	/// </summary>
	public void statusChange (int soldierId, int status)
	{
		Element element = soldierManager.getElementForElementId (soldierId);
		if (element == null) {
			return;
		}
		element.currentStatus = status;
		if (element.spriteAnimator != null) {
			SoldierStatus soldierStatus = (SoldierStatus)status;
			element.spriteAnimator.SetBool ("move", soldierStatus == SoldierStatus.Move);
			element.spriteAnimator.SetBool ("attack", soldierStatus == SoldierStatus.Attack);
			element.spriteAnimator.SetBool ("aidl", soldierStatus == SoldierStatus.Aidl);
			element.spriteAnimator.SetBool ("setUp", soldierStatus == SoldierStatus.SetUp);
		}
	}

	/// <summary>
	/// Called from Manager.FixedUpdate: every player's card cooldowns (the AI's too) run down to 0,
	/// then the card bar shows what is left.
	/// </summary>
	public void cardCountDown ()
	{
		if (manager.playerManager == null) {
			return;
		}
		foreach (Player player in manager.playerManager.playerList.Values) {
			foreach (CardBase card in player.buildingCardList.Values) {
				if (card.countDownCurrent > 0) {
					card.countDownCurrent -= Time.fixedDeltaTime;
					if (card.countDownCurrent < 0) {
						card.countDownCurrent = 0;
					}
				}
			}
		}
		if (manager.uiManager != null) {
			manager.uiManager.cardCountDown ();
		}
	}

	/// <summary>
	/// Sets the local player's gold and refreshes the resource display.
	/// </summary>
	public void setGold (long gold)
	{
		if (selfPlayer != null) {
			manager.setGold (selfPlayer, gold);
		}
	}
}
