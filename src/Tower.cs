/*
 * Defines a tower Element. create spawns its model as a Photon scene object, choosing the prefab
 * from the local player's selected race for Player1 or the enemy match race otherwise, then wires
 * up the AI state controller, the ElementScript back-reference, the bullet prefab, the radius and
 * the animator. findTarget picks the nearest enemy in range that is not blocked, and moves the
 * targetNum counter from the old target to the new one. checkAttack starts the attack animation on
 * that target, cleanHarm applies damage, and beAttack subtracts health and destroys the tower at
 * zero or below. create must run first, because the other methods use modelObject and
 * spriteAnimator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class Tower : Element {
	public Vector2 spawnPos;
	public String modelName;
	/// <summary>
	/// Within this class it is only ever assigned true, when the target is lost in checkAttack; the
	/// attack animation starts only while it is true.
	/// </summary>
	public bool canAttack = true;
	/// <summary>
	/// The team set here decides which race and side label create uses.
	/// </summary>
	public Tower(TeamType teamType)
	{
		this.teamType = teamType;
	}
	
	 
	public Tower(){
	}
	public void create(){
		
		elementType = Element.ElementType.Tower;
		// A race other than the three listed leaves the name empty, and that empty name is what
		// gets passed to InstantiateSceneObject as the prefab name.
		string towerModelName = string.Empty;
		switch (GamePlayData.GetInstance().GetSelectCardRaceType())
		{
		    case CardRaceType.Science:
		        towerModelName = "Soldier";
		        break;
		    case CardRaceType.Fear:
		        towerModelName = "Fear";
		        break;
		    case CardRaceType.Nature:
		        towerModelName = "Nature";
		        break;
		}

		string enemyTowerName = string.Empty;
		switch (JalnoBexManager.defaultManager.enemyPlayerMatch.raceType)
		{
		    case CardRaceType.Science:
		        enemyTowerName = "Soldier";
		    break;
		    case CardRaceType.Fear:
		        enemyTowerName = "Fear";
		    break;
		    case CardRaceType.Nature:
		        enemyTowerName = "Nature";
		    break;
		}
        Debug.Log(enemyTowerName + "enemyTowerName");
        if (teamType == TeamType.Player1)
        {
			Vector3 leftTowerPos = new Vector3(spawnPos.x,spawnPos.y,-2);
			// The object array is Photon instantiation data; keep the element order the same in
			// both branches, since only the side label, prefab name and race value differ between
			// them.
			modelObject = PhotonNetwork.InstantiateSceneObject(towerModelName, leftTowerPos,elementModel.transform.rotation, 0, new object[]{"left",Size,health,dieCrystal,spawnPos,attackNum,attackTime,hatRange,attackAround,modelName,(int) GamePlayData.GetInstance().GetSelectCardRaceType()});
		}
        else{
			Vector3 rightTowerPos = new Vector3(spawnPos.x,spawnPos.y,-2);
			modelObject = PhotonNetwork.InstantiateSceneObject(enemyTowerName, rightTowerPos,elementModel.transform.rotation, 0, new object[] {"right",Size,health,dieCrystal,spawnPos,attackNum,attackTime,hatRange,attackAround,modelName,(int) JalnoBexManager.defaultManager.enemyPlayerMatch.raceType});
		}

        // Towers never move; they only turn and attack.
        canMove = false;
        aiStatusControll = modelObject.AddComponent<AIStatucControll>();
        aiStatusControll.initAIMachine(this);
		// Puts the model under the MapBG sibling of the map canvas; passing false keeps the
		// model's local position, rotation and scale.
		modelObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);

		elementScript = modelObject.GetComponent<ElementScript>();
		elementScript.self = this;
		elementScript.teamType = teamType;

		actionType = CardUnitType.Tower;
		attackType = CardUnitType.Hyb;

		// These lists are set the same way whatever the teamType; findTarget instead reads targets
		// through the player's targetTypeList.
		enemySoldierListTarget = Manager.getInstance().gameManager.soldierManager.rightSoldierList;
		selfSoldierListTarget = Manager.getInstance().gameManager.soldierManager.leftSoldierList;
		hatRoungSoldiers = new List<Element>();
		// Drops the last 7 characters of the instance name, which is the length of Unity's
		// "(Clone)" suffix, so "Fear(Clone)" loads "SoldierModel/Bullet/Bullet@Fear".
		bulletGo = Resources.Load<GameObject>("SoldierModel/Bullet/Bullet@" + modelObject.name.Substring(0, modelObject.name.Length - 7));
		// The radius is half the width of the Sprite child's renderer bounds.
		radius = modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2;

		Transform attackAnimationTs = modelObject.transform.FindChild("Sprite/RotateJudge").transform.FindChild("attackanim");
		rotateJudgeTs = modelObject.transform.FindChild("Sprite/RotateJudge");
		Transform spriteAnimatorTs = modelObject.transform.FindChild("Sprite");
		GameObject attackAnimationGo = null;
		GameObject spriteGo = null;
		// If a child is missing, the reference stays null instead of throwing; checkAttack tests
		// spriteAnimator for null before using it.
		if(attackAnimationTs!=null){
			attackAnimationGo = attackAnimationTs.gameObject;
		}
		if(spriteAnimatorTs!=null){
			spriteGo = spriteAnimatorTs.gameObject;
		}
		if(spriteGo!=null){
			spriteAnimator = spriteGo.GetComponent<Animator>();
		}

	}

    //被攻击
	public override void beAttack(Element attacker, float attackNum)
    {
        // Health has no floor and can go negative; the view's copy is updated before the death
        // check, so the blood bar shows the final value.
        health -= attackNum;
        
        elementScript.health = health;
        elementScript.changeBlood();
        if (health <= 0)
		{
			// Releases this tower's claim on its current target before removal, so that element's
			// targetNum stays in step.
			if (currentTarget!=null)
			{
				currentTarget.targetNum--;
			}
			destorySoldier();
		}
	}
	//造成伤害
	public override void cleanHarm(){
		// Damage is applied only while the target still has a model; a destroyed target is skipped
		// without error.
		if(target!=null && target.modelObject!=null){
			target.beAttack(this, attackNum);
		}
	}
	public override void checkAttack(){
		//绑定攻击动画  此处和Solider是相反的  好奇怪
		if (target!=null && target.modelObject != null)
		{
			if (canAttack && spriteAnimator!=null){
				// After LookAt aims the forward axis at the target, the same fixed (90,0,180)
				// rotation used in findTarget's no-target branch is applied.
				spriteAnimator.transform.LookAt(target.modelObject.transform.position);
				spriteAnimator.transform.Rotate(new Vector3(90,0,180));
				spriteAnimator.SetBool("attack", true);
                spriteAnimator.SetBool("aidl", false);
				currentStatus = 1f;
				attackTimeTemp = 0.0f;
			}
		}
		else
		{
			// With no live target, attacking is re-enabled and changeTarget is raised.
			canAttack = true;
			changeTarget = true;
		}
	}
	//本类目的是发现 防御塔的攻击对象
	public override void findTarget(){
		
		// score = 100 * sqrt(distance) rises with distance, so the lowest score is the nearest
		// enemy; for distances 4 and 9 the scores are 200 and 300, and the first wins.
		target = null;
		float distance = 0;
		float minDis = -1;
		float score = 0;
		float minScore = 0;

        Player player = Manager.getInstance().playerManager.getPlayer(playerId);

        List<TeamType> targetTypeList = player.targetTypeList;
		hatRoungSoldiers.Clear();
        foreach (TeamType targetType in targetTypeList)
        {
			if(Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetType) && Manager.getInstance().gameManager.soldierManager.soldierDic[targetType].Count > 0)
			{
			   
				// minScore is reset for each team from that team's first soldier, so the first
				// soldier always passes the score test. With several target teams, a later team's
				// reset can replace the best score found so far and let a farther enemy become the
				// target.
				minDis = Mathf.Abs(Vector3.Distance(Manager.getInstance().gameManager.soldierManager.soldierDic[targetType][0].modelObject.transform.position, modelObject.transform.position));
				
				minScore = 100 * Mathf.Sqrt(minDis);
			}
			if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(targetType)){
				foreach (Element enemyElement in Manager.getInstance().gameManager.soldierManager.soldierDic[targetType])
				{
					if (enemyElement.modelObject != null)
					{
						distance = Mathf.Abs(Vector3.Distance(enemyElement.modelObject.transform.position, modelObject.transform.position));
						// Every soldier inside hatRange is recorded in hatRoungSoldiers, including
						// soldiers that are out of attack reach or blocked.
						if(distance < hatRange)
						{
							score = 100 * Mathf.Sqrt(distance);
							hatRoungSoldiers.Add(enemyElement);
							if (score <= minScore)
							{
								// This is the reach test: the centre distance minus this tower's
								// sprite half-width must not exceed attackAround plus the enemy's
								// half-width. For example, with distance 5, half-widths 1 and 0.5
								// and attackAround 3, |5-1| = 4 is greater than 3.5, so the enemy
								// is out of reach.
								if (Mathf.Abs(Vector3.Distance(modelObject.transform.position, enemyElement.modelObject.transform.position) - modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2) <= attackAround + enemyElement.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2)
                                {
									 RaycastHit hit;
                                    Vector3 fwd = enemyElement.modelObject.transform.position - modelObject.transform.position;
                                    
                                    // The ray is cast only against obstacle_layer, with its length
                                    // cut down to an int. A hit tagged hump_obstacle skips this
                                    // enemy; a hit with any other tag does not block it.
                                    if (Physics.Raycast(modelObject.transform.position, fwd, out hit, (int)distance, 1 << LayerMask.NameToLayer("obstacle_layer")))
                                    {
                                        GameObject ob = hit.collider.gameObject;
                                        if (ob.tag == "hump_obstacle")
                                        {
                                            continue;
                                        }

                                    }
									
									minScore = score;
									target = enemyElement;
                                }
								
							}		
						}
					}
				}
			}
        }
		// Moves the targetNum claim from the previous target to the new one, so this tower counts
		// on at most one element.
		if (currentTarget!=null)
		{
			currentTarget.targetNum--;
		}
		currentTarget = target;
		if (target!=null && target.modelObject != null)
		{
            currentTarget.targetNum++;
            targetPos = target.modelObject.transform.localPosition;
		}
		else {
            // With no target, targetPos is set to a far-off (9999,9999,9999), and the sprite faces
            // +x for Player1 or -x for Player2 before the shared (90,0,180) correction.
            if(teamType == TeamType.Player1)
            {
                targetPos = new Vector3(9999, 9999, 9999);
                spriteAnimator.transform.LookAt(modelObject.transform.position + new Vector3(100,0,0));
                
            }
            else if(teamType == TeamType.Player2)
            {
                targetPos = new Vector3(9999, 9999, 9999);
                spriteAnimator.transform.LookAt(modelObject.transform.position + new Vector3(-100, 0, 0));
            }
            
            spriteAnimator.transform.Rotate(new Vector3(90, 0, 180));
        }
        
    }
	
}
