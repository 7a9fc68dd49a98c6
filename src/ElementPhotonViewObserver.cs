/*
 * Builds a networked soldier when Photon instantiates this object. OnPhotonInstantiate reads the
 * team, class name, card id, level, player id, use-card action type and road element id from the
 * instantiation data. It creates the named SoldierBase subclass by reflection and fills it from
 * the card's level data, its generic data and its prefab play data. It then wires the soldier to
 * child objects of this GameObject, starts AI and RVO avoidance only on the master client outside
 * replay, and adds the soldier to the soldier manager's per-team list. Update,
 * OnPhotonSerializeView and InitColliderFlag have empty bodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Reflection;
using HighlightingSystem;

public class ElementPhotonViewObserver : Photon.MonoBehaviour
{
    private Vector3 m_correctPos = new Vector3();
    private Quaternion m_correctRot = new Quaternion();
    private float health;
    private float healthMax;
    private ElementScript elementScript;

    private float preHealth;
    private Home home;


    // Update is called once per frame
    void Update()
    {
        if (!photonView.isMine)
        {
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Instantiation data layout used here: [0] team, [1] class name, [2] card id, [3] level,
        // [4] player id, [5] use-card action type, [6] road element id. Each entry is turned into
        // a string and parsed, so a non-numeric entry throws FormatException.
        string cardName = photonView.instantiationData[1].ToString();
        int cardId = int.Parse(photonView.instantiationData[2].ToString());
        int level = int.Parse(photonView.instantiationData[3].ToString());
        TeamType teamType = (TeamType)int.Parse(photonView.instantiationData[0].ToString());

        // CreateInstance searches only this assembly for a type with that full name and returns
        // null when none exists. In that case the cast gives null and the next assignment throws
        // NullReferenceException.
        System.Object o = Assembly.GetExecutingAssembly().CreateInstance(cardName);
        SoldierBase obj = (SoldierBase)o;
        obj.useCardActionType = (UseCardActionType)int.Parse(photonView.instantiationData[5].ToString());
        obj.roadElement = Manager.getInstance().gameManager.soldierManager.getElementForElementId(int.Parse(photonView.instantiationData[6].ToString()));
        obj.modelObject = gameObject;
        obj.cardId = cardId;
        obj.elementModel = gameObject;
        obj.teamType = teamType;
        obj.playerId = int.Parse(photonView.instantiationData[4].ToString());

        // init runs before health, attack and the other card stats are assigned below, so it only
        // sees the fields set above it.
        obj.init();


        SoldierBase soldierElement = obj;
        // Stats come from the card at the given level, and the bullet and effect prefabs come from
        // the building list entry for this card id.
        CardData cardData = GamePlayData.GetInstance().GetCardData(cardId, level);
        CardPlayData cardPlayData = Manager.getInstance().gameManager.getBuildingListInfo()[cardId];

        soldierElement.cardName = cardName;
        soldierElement.health = cardData.currentLevelData.hp;
        soldierElement.healthMax = cardData.currentLevelData.hp;
        soldierElement.colliderFlag = cardData.genericData.colliderFlag;
        soldierElement.zorderFlag = cardData.genericData.displayFlag;

        // Reparents under the MapBG child of the map canvas's parent, keeping local transform
        // values because worldPositionStays is false. Sibling index 0 puts it first among MapBG's
        // children, and currentPos is read after reparenting so it is in MapBG's local space.
        gameObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);
        gameObject.transform.SetSiblingIndex(0);
        soldierElement.currentPos = gameObject.transform.localPosition;
        Manager.getInstance().distributionElementId(soldierElement);
        var rotateJudge1 = gameObject.transform.FindChild("RotateJudge").transform.FindChild("attackanim");

        // Radius is half the sprite's world-space bounds width; for example, a sprite 40 units
        // wide gives a radius of 20.
        soldierElement.radius = gameObject.transform.FindChild("Sprite").gameObject.GetComponent<SpriteRenderer>().bounds.size.x / 2;

        soldierElement.rotateJudgeTs = gameObject.transform.FindChild("RotateJudge");

        var model = soldierElement.modelObject.transform.FindChild("Sprite");
        GameObject go1 = null;
        GameObject go2 = null;
        if (rotateJudge1 != null)
        {
            go1 = rotateJudge1.gameObject;
        }
        if (model != null)
        {
            go2 = model.gameObject;
        }
        var shadowTS = model.FindChild("shadow");
        Animator sanim = null;
        if (shadowTS != null)
        {
            sanim = shadowTS.GetComponent<Animator>();
        }
        if (sanim != null)
        {
            soldierElement.shadowAnimator = sanim;
        }
        if (go2 != null)
        {
            soldierElement.spriteAnimator = go2.GetComponent<Animator>();
        }
        // attackTimeTemp is reassigned from the card's attack time further down, so this value
        // does not last.
        soldierElement.attackTimeTemp = soldierElement.attackNum;

        // Highlight colour depends on the team: Player1 blue, Player2 red, and both AI teams
        // purple. Any other team, or a missing Highlighter, gets no highlight.
        Highlighter hi = transform.FindChild("Sprite").GetComponent<Highlighter>();
        if (teamType == TeamType.Player1)
        {
            if (hi != null)
            {
                hi.ConstantOn(new Color(0.015f, 0.35f, 1f), 0.25f);
            }
        } 
        else if (teamType == TeamType.Player2) 
        {
            if (hi != null)
            {
                hi.ConstantOn(Color.red, 0.25f);
            }
        } 
        else if (teamType == TeamType.AI1)
        {
            if (hi != null)
            {
                hi.ConstantOn(new Color(0.61f,0.0f,1.0f), 0.25f);
            }
        } 
        else if (teamType == TeamType.AI2)
        {
            if (hi != null)
            {
                hi.ConstantOn(new Color(0.61f, 0.0f, 1.0f), 0.25f);
            }
        }

        soldierElement.attackNum = cardData.currentLevelData.atk;
        soldierElement.extValue = cardData.currentLevelData.extValue;
        soldierElement.attackTimeTemp = cardData.genericData.atkTime;
        soldierElement.attackTime = cardData.genericData.atkTime;
        soldierElement.attackTimeNornal = cardData.genericData.atkTime;
        soldierElement.attackAround = cardData.genericData.atkAround;
        soldierElement.attackAngle = cardData.genericData.atkAngle;
        soldierElement.hatRange = cardData.genericData.hatRange;
        soldierElement.speed = cardData.genericData.moveSpeed;
        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence) {
            soldierElement.speed = cardData.genericData.moveSpeed * 1f;
        }
        soldierElement.nomarlSpeed = cardData.genericData.moveSpeed;
        soldierElement.isSprint = cardData.genericData.isSprint;
        soldierElement.sprintSpeed = cardData.genericData.sprintSpeed;
        soldierElement.sprintDistance = cardData.genericData.sprintDistance;
        //冲刺闪光效果赋值
        var flashSprite = gameObject.transform.FindChild("flash");
        if (flashSprite != null)
        {
            soldierElement.sprintFlash = flashSprite.gameObject;
        }
        soldierElement.actionType = cardData.genericData.selfUnitType;
        soldierElement.attackType = cardData.genericData.atkType;
        soldierElement.aoeAround = cardData.genericData.aoeAround;
        soldierElement.priorityClass = (int)cardData.genericData.atkPriority;
        soldierElement.priorityValue0 = cardData.genericData.priorityValue1;
        soldierElement.priorityValue1 = cardData.genericData.priorityValue2;
        soldierElement.priorityValue2 = cardData.genericData.priorityValue3;
        soldierElement.priorityValue3 = cardData.genericData.priorityValue4;

        // Copies the four priority values into an array in order 0 to 3. Since floats are copied,
        // a later change to a single priorityValue field does not change the array.
        soldierElement.priorityValues = new float[] {
            soldierElement.priorityValue0, 
            soldierElement.priorityValue1,
            soldierElement.priorityValue2,
            soldierElement.priorityValue3
        };

        soldierElement.isInvisiable = cardData.genericData.isInvisible;
        // Invisible units get priorityClass 3 whatever the card's attack priority says.
        if (soldierElement.isInvisiable == true)
        {
            soldierElement.priorityClass = 3;//隐形单位优先级低，特殊情况例外
        }

        soldierElement.bulletGo = cardPlayData.cardPrefab.bulletGo;
        soldierElement.beAttackEffect = cardPlayData.cardPrefab.beAttackEffect;
        soldierElement.attackEffect = cardPlayData.cardPrefab.attackEffect;
        // Requires an ElementScript on this GameObject; it gets a back-reference to the soldier
        // plus the starting health, max health and team.
        soldierElement.elementScript = gameObject.GetComponent<ElementScript>();
        soldierElement.elementScript.self = soldierElement;
        soldierElement.elementScript.health = soldierElement.health;
        soldierElement.elementScript.healthMax = soldierElement.healthMax;
        soldierElement.elementScript.teamType = soldierElement.teamType;

        // Self gas, enemy gas and gasNum all start from the same dieGas value.
        soldierElement.dieSelfGas = cardData.genericData.dieGas;
        soldierElement.dieEnemyGas = cardData.genericData.dieGas;
        soldierElement.gasNum = cardData.genericData.dieGas;
        soldierElement.destructNum = cardData.currentLevelData.destructNum;
        soldierElement.destructAround = cardData.genericData.destructAround;
        soldierElement.baseThreaten = cardData.currentLevelData.baseThreat;

        soldierElement.aiStatusControll = gameObject.GetComponent<AIStatucControll>();
        // Only the master client, and only outside replay, runs the AI state machine and sets up
        // seeker and avoidance. Every other client disables the AI component and leaves seeker and
        // controller unset here.
        if (PhotonNetwork.isMasterClient && !JalnoBexManager.defaultManager.isReplay)
        {
            soldierElement.aiStatusControll.initAIMachine(soldierElement);
            soldierElement.seeker = gameObject.GetComponent<Seeker>();
            soldierElement.controller = gameObject.GetComponent<Pathfinding.RVO.RVOController>();
            soldierElement.controller.radius = 10;
            // The RVO layer is the single bit chosen by colliderFlag; for example, flag 3 gives 1
            // << 3 = 8. The agent sits on that layer and at first collides only with it.
            soldierElement.controller.layer = (Pathfinding.RVO.RVOLayer)(1 << soldierElement.colliderFlag);
            soldierElement.controller.collidesWith = (Pathfinding.RVO.RVOLayer)(1 << soldierElement.colliderFlag);
            // Flags up to 20, except the MedicVehicle card, also collide with DefaultAgent.
            if (soldierElement.colliderFlag <= 20 && soldierElement.cardName != "MedicVehicle")
            {
                soldierElement.controller.collidesWith |= Pathfinding.RVO.RVOLayer.DefaultAgent;//非地面类型碰撞层要加入DefaultAgent
            }
            soldierElement.controller.maxNeighbours = 3;
            soldierElement.controller.neighbourDist = 50;
        }
        else
        {
            soldierElement.aiStatusControll.enabled = false;
        }
        // The blood bar is given the soldier, initialised, then given the level. Its Buff children
        // supply six status-effect renderers, all drawn at sorting order 2, and a missing child
        // throws NullReferenceException.
        soldierElement.soldierBlood = gameObject.GetComponent<SoldierBlood>();
        soldierElement.soldierBlood.setBloodElement(soldierElement);
        soldierElement.soldierBlood.init();
        soldierElement.soldierBlood.setSoldierLv(level);

        soldierElement.reduceSpeedSR = soldierElement.soldierBlood.transform.FindChild("Buff/ReduceSpeed").GetComponent<SpriteRenderer>();
        soldierElement.poisoningSR = soldierElement.soldierBlood.transform.FindChild("Buff/poisoning").GetComponent<SpriteRenderer>();
        soldierElement.bloodthirstySR = soldierElement.soldierBlood.transform.FindChild("Buff/bloodthirsty").GetComponent<SpriteRenderer>();
        soldierElement.blindSR = soldierElement.soldierBlood.transform.FindChild("Buff/growblind").GetComponent<SpriteRenderer>();
        soldierElement.FrozenSR = soldierElement.soldierBlood.transform.FindChild("Buff/Frezon").GetComponent<SpriteRenderer>();
        soldierElement.shieldSR = soldierElement.soldierBlood.transform.FindChild("Buff/shield").GetComponent<SpriteRenderer>();
        soldierElement.reduceSpeedSR.sortingOrder = 2;
        soldierElement.poisoningSR.sortingOrder = 2;
        soldierElement.bloodthirstySR.sortingOrder = 2;
        soldierElement.blindSR.sortingOrder = 2;
        soldierElement.FrozenSR.sortingOrder = 2;
        soldierElement.shieldSR.sortingOrder = 2;
        // The main sprite's sorting order comes from the card's display flag.
        soldierElement.modelObject.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().sortingOrder = soldierElement.zorderFlag;

        // When the team has several homes, the loop leaves targetHome on the last one enumerated.
        // With no entry for the team, targetHome is not set here.
        if (Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(teamType)) {
            foreach(Home h in Manager.getInstance().gameManager.homeManager.homeDic[teamType]) {
                soldierElement.targetHome = h;
            }
        }
        // Creates the team's list on first use so the Add below always finds the key.
        if (!Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(teamType)) {
            Manager.getInstance().gameManager.soldierManager.soldierDic.Add(teamType, new List<Element>());
        }
        Manager.getInstance().gameManager.soldierManager.soldierDic[teamType].Add(soldierElement);
        switch (teamType) {
            case TeamType.Player1:
                break;
            case TeamType.Player2:
                if (GamePlayData.GetInstance().GetSelectGameType() != GameType.Defence) {
                }
                break;
            case TeamType.AI1:
                break;
            case TeamType.AI2:
                break;
        }

    }

    private void InitColliderFlag()
    {
    }

}
