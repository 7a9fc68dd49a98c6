/*
 * Builds and tracks the two player bases. initHome makes one Home per team and takes its health
 * from the level table. For the opponent, the guide table can override that health. Each Home is
 * filed both by team and by player id. Only the Photon master client calls create, which spawns
 * the networked base on the left or right editor position and copies health into its
 * ElementScript. beAttack subtracts damage while the manager's home-dead flag is clear, refreshes
 * the health bar, and in AI matches also updates the UI base health.
 */
using UnityEngine;
using System;
using BrareRa;
using System.Collections.Generic;

public class Home:Element
{
	public GameObject model;
	public UnityEngine.UI.Text baseLvText;
	public Home(TeamType teamType)
	{
		this.teamType = teamType;
	}
	public Home(){
		
	}
	public void create()
	{
		elementType = ElementType.Home;
		model = GameSceneResourScript.homePrefab;
		Vector3 leftPos = Manager.getInstance().baseEditor.leftPos;
		Vector3 rightPos = Manager.getInstance().baseEditor.rightPos;
        string sceneName = string.Empty;
        // The prefab name follows the selected card race; a race outside these three leaves it
        // empty.
        switch( GamePlayData.GetInstance().GetSelectCardRaceType() )
        {
        case CardRaceType.Science:
            sceneName = "base";
            break;
        case CardRaceType.Fear:
            sceneName = "FearCenter";
            break;
        case CardRaceType.Nature:
            sceneName = "NatureCenter";
            break;
        }
        string enemySceneName = string.Empty;
        // The opponent's prefab name is chosen the same way from the matched enemy's race.
        switch( JalnoBexManager.defaultManager.enemyPlayerMatch.raceType )
        {
        case CardRaceType.Science:
            enemySceneName = "base";
            break;
        case CardRaceType.Fear:
            enemySceneName = "FearCenter";
            break;
        case CardRaceType.Nature:
            enemySceneName = "NatureCenter";
            break;
        }

        if(teamType == TeamType.Player1)
		{
            // Player1 spawns at the left position with "left" as instantiation data, Player2 at
            // the right with "right", both at z -1.
            modelObject = PhotonNetwork.InstantiateSceneObject(sceneName, new Vector3(leftPos.x, leftPos.y, -1), model.transform.rotation, 0,new object[]{"left"});
			
		}
		else
		{
            modelObject = PhotonNetwork.InstantiateSceneObject(enemySceneName, new Vector3(rightPos.x, rightPos.y, -1), model.transform.rotation, 0,new object[]{"right"} );
        }
		// Radius is half the rendered width of the child named Sprite.
		radius = modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x/2;		
		elementScript = modelObject.GetComponent<ElementScript>();
		// Health must already be set on the Home, since it is copied here as both current and
		// maximum.
		elementScript.health = health;
		elementScript.healthMax = health;
		elementScript.self = this;
		actionType = CardUnitType.Land;
		attackType = CardUnitType.Hyb;
	}

	public override void beAttack(Element target,float attackNum)
	{
		if (!Manager.getInstance ().hoomIsDie)
		{
			// Damage is subtracted with no lower bound, then mirrored into the script before the
			// bar is redrawn.
			health -= attackNum;			
			elementScript.health = health;
			elementScript.changeBlood ();
			if (Manager.getInstance().jalnoBexManager.isAI)
			{
				Manager.getInstance().uiManager.changeBaseHealth(elementScript);     
			}
		}
	}
}

public class HomeManager
{
	public Dictionary<TeamType, List<Home> > homeDic = new Dictionary<TeamType, List<Home>>();
	public Dictionary<int,Home> homeIdDic = new Dictionary<int, Home>();
	public HomeManager()
	{	
	}
	
	public void initHome()
	{
		Home home1 = new Home (TeamType.Player1);
        home1.health = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).base_hp;
        home1.healthMax = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).base_hp;
        home1.teamType = TeamType.Player1;
		home1.priorityClass = 4;
		// Other clients keep the Home data, but create never runs on them, so this code sets no
		// model or script there.
		if (PhotonNetwork.isMasterClient) {
			home1.create ();
		}
		if (!homeDic.ContainsKey (TeamType.Player1)) {
			homeDic.Add (TeamType.Player1, new List<Home> ());
		}
		homeDic [TeamType.Player1].Add (home1);
		// Dictionary.Add throws on a repeated key, so initHome can run only once per manager.
		homeIdDic.Add(Manager.getInstance().playerManager.getSelfPlayer().playerId,home1);
		
		Home home2 = new Home (TeamType.Player2);
        home2.health = GamePlayData.GetInstance().getPlayerLvInfo(JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel).base_hp;
        home2.healthMax = GamePlayData.GetInstance().getPlayerLvInfo(JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel).base_hp;
        // When the guide index is at most the guide count, the BaseHp of the entry keyed by that
        // index replaces the level-based health.
        if (GamePlayData.GetInstance().GetGdi() <= GamePlayData.GetInstance().GetGuidesDict().Count)
        {
            home2.health = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].BaseHp;
            home2.healthMax = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].BaseHp;
        }
		home2.teamType = TeamType.Player2;
		home2.priorityClass = 4;
		if (PhotonNetwork.isMasterClient) {
			home2.create ();
		}
		if (JalnoBexManager.defaultManager.isAI)
		{
			// In AI matches the opponent's home is keyed by -1 instead of the enemy player's id.
			homeIdDic.Add(-1,home2);
		}
		else
		{
			homeIdDic.Add(Manager.getInstance().playerManager.getEnemyPlayer().playerId,home2);		
		}
		if (!homeDic.ContainsKey (TeamType.Player2)) {
			homeDic.Add (TeamType.Player2, new List<Home> ());
		}
		homeDic [TeamType.Player2].Add (home2);	
	}
}
