/*
 * Abstract base for battlefield elements. It holds stats, targeting state, buff renderers and
 * network handles. beAttack must be implemented, while move, findTarget, checkAttack, create,
 * shootBullet and cleanHarm are empty virtual hooks. destorySoldier removes the element through
 * Photon on the master client; a Tower first gets a camera shake through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine.UI;
public abstract class Element  {



	/// <summary>
	/// Values start at 1, so the default 0 matches no member; the setUpstatus field below is
	/// explicitly set to UnSetUp.
	/// </summary>
	public enum SetUpStatus
	{
		UnSetUp=1,
		SetUping=2,
		SetUpFinish=3
	};

	/// <summary>
	/// Home is 1; Tower and Soldier take 2 and 3 by implicit increment.
	/// </summary>
	public enum ElementType {
		Home= 1,
		Tower,
		Soldier
	};

	[HideInInspector]
	public bool changeTarget=true;
	[HideInInspector] 
	public  Element	target;
	[HideInInspector]
	public	GameObject elementModel;			//元素本身对象
	public	string name;			//元素名称
	public	float health;			//血量
	public	float preHealth;
	/// <summary>
	/// Set in each subclass constructor, for example 35 for Apocalypse and 50 for Cruiser.
	/// </summary>
	public float bloodLength;
	[HideInInspector]
	public	float healthMax;		//最大血量
	[HideInInspector]
	public	int type;				//类型：陆上，空中
	[HideInInspector]
	public	int targetNum;			//目标数,此类为aoe做准备

	[HideInInspector]
	public GameObject	bloodGameObject;			//血条
	public float attackTime;		//攻击时间（完成一次攻击的时间）
	public float attackTimeNornal;		//攻击时间（完成一次攻击的时间）
	public float attackNum;			//攻击伤害
	public float sprintSpeed;		//冲锋速度
	[HideInInspector]
	public ElementScript elementScript;
	public float attackAround;		//攻击距离
	public float attackAngle;
	[HideInInspector]
	public int playerId;
	public float hatRange;
	[HideInInspector]
	public Vector3 movePos;
	[HideInInspector]
	public Vector3 targetPos;
	[HideInInspector]
	public Vector3 preTargetPos;
	[HideInInspector]
	public Manager mmlo;

	public SetUpStatus setUpstatus = SetUpStatus.UnSetUp;

	public int priorityClass=1;


	[HideInInspector]
	public TeamType teamType;

	public float destructNum;				//自爆伤害
	public float destructAround;			//自爆范围
	public float sprintDistance;			//冲锋范围
	public GameObject sprintFlash;			//冲锋
	public bool canMove=true;
	public float speed;						//移动速度
	[HideInInspector]
	public float nomarlSpeed;				//普通速度
	public float aoeAround;
	public int productNum;
	public int crystalPrice;//水晶价格。
	public float useCD;
	public float initCD;
	public float setUpTime;					//建造时间
	public bool isSetUp=false;				//是否建造
	public bool isSprint=false;				//是否冲锋
	public float Size;						//体积
	public bool isAoe=false;

	/// <summary>
	/// Units set this to 0 when they enter their attack animation.
	/// </summary>
	public float attackTimeTemp;

	public RVOController controller;
	public bool isDie = false;
	public long gasPrice;//gas币价格。
	public int dieSelfGas;
	public int dieEnemyGas;
	public int dieCrystal;
	public int gasNum;
	/// <summary>
	/// Created at construction, so it is never null on a new element.
	/// </summary>
	public List<Element>hatRoungSoldiers=new List<Element>();
	public float priorityValue0;
	public float priorityValue1;
	public float priorityValue2;
	public float priorityValue3;
	public float [] priorityValues;
	public bool isInvisiable;
	public string[] extValue;
	public int cardId;
	public CardRaceType raceType;

	/// <summary>
	/// Starts true; CrypyLord sets it back to true when it has no target.
	/// </summary>
	public bool canAttack=true;
	[HideInInspector]
	public GameObject modelObject
	{
		get;
		set;
	}
		
	public Element currentTarget;


	public float recoveryNum;
	[HideInInspector]
	public AIStatucControll  aiStatusControll;
	public List<Element> enemySoldierListTarget;
	public List<Element> selfSoldierListTarget;
	public Vector3 currentPos;
	public Vector3 prePos;
	public Animator spriteAnimator;
	public Animator shadowAnimator;
	public float currentStatus;
	public float preStatus;
	public float currentBuffStatus;
	public float preBuffStatus;
	public Home targetHome;
	public Element [] targetTower;
	public Seeker seeker;	//寻路
	public int elementId;
	public CardUnitType attackType;
	public CardUnitType actionType ;
	public GameObject bulletGo;		//子弹对象
	public GameObject beAttackEffect;     //受击特效；
	public GameObject attackEffect;     //攻击特效；
	public Transform  rotateJudgeTs;
	public float radius;                   //半径
	public SoldierBlood soldierBlood;			//用于破坏是检测模型是否存在
	public SpriteRenderer reduceSpeedSR;		//减速渲染器
	public SpriteRenderer poisoningSR;		//中毒渲染器
	public SpriteRenderer bloodthirstySR;		//嗜血渲染器
	public SpriteRenderer blindSR;		//致盲渲染器
	public SpriteRenderer FrozenSR;		//冰冻渲染器
	public SpriteRenderer shieldSR;		//shield渲染器
	public float shieldNum ;		
	public float preShieldNum ;		
	public float shieldNumMax ;	
	public bool isPortal;                 //传送门
	public bool isNoAttack;
	public int colliderFlag;              //threat碰撞flag
	public int zorderFlag;
	public int cardNum;
	public string cardName;
	public string cardDesc;
	public string cardSp;
	public string cardKey;
	public string cardQuiality;
	public string cardFunc;
	public float threaten;				//元素威胁
	public float targetHomeThreaten;	//攻击主城威胁
	public float targetTowerThreaten;	//攻击防御塔威胁
	public float targetSoldierThreaten;	//攻击士兵威胁
	public float baseThreaten;			//单位基础威胁
	public float beThreaten;			//单位被威胁值
	public bool isTempTarget=false;
	public	UseCardActionType useCardActionType;
	public Element roadElement;//士兵路过元素
	public ElementType elementType;//元素类型
	public Quaternion currentQua;
	/// <summary>
	/// Execute When Be Attack.
	/// </summary>
	/// <param name="attacker">Attacker.</param>
	/// <param name="attackNum">Attack number.</param>
	public abstract void beAttack(Element attacker, float attackNum);

	/// <summary>
	/// 移动
	/// </summary>
	public virtual void move()
	{

	}
	public virtual	void findTarget()
	{
		
	}
	public virtual void checkAttack()
	{
	}
	/// <summary>
	/// Delegates to aiStatusControll, which must be assigned first, or a NullReferenceException is
	/// thrown.
	/// </summary>
	public	AIMachine getAIMachinel()
	{
		return aiStatusControll.getAIMachine();
	}
	/// <summary>
	/// Acts only on the master client and only while a model exists. A Tower is recognised by its
	/// exact runtime type name, so any other type takes the immediate PhotonNetwork.Destroy path.
	/// isDie stops a second call from starting another coroutine, and the coroutine runs on the
	/// Manager instance because Element is not a MonoBehaviour.
	/// </summary>
	public void destorySoldier ()
	{
		if (modelObject != null && PhotonNetwork.isMasterClient) {
			if (this != null && "Tower".Equals (this.GetType ().ToString ())) {
				if (!isDie) {
					isDie = true;
					Manager.getInstance().StartCoroutine(TowerDieDoFootsteps());
				}
			} else {
				PhotonNetwork.Destroy (modelObject.GetPhotonView ());
			}
		}
	}
	/// <summary>
	/// Default does nothing; BattleSisters declares create(Vector2, int), a separate overload
	/// rather than an override.
	/// </summary>
	public virtual void create(Vector3 position,int i,int cardLevel)
	{

	}
	/// <summary>
	/// Default does nothing; Devourer calls it with the target's position.
	/// </summary>
	public virtual void shootBullet(Vector3 pos)
	{
		
	}
	/// <summary>
	/// Default does nothing; Bullet calls it on arrival, and Apocalypse overrides it to deal
	/// damage.
	/// </summary>
	public virtual void cleanHarm()
	{
		
	}
	public void beReduceSpeedDebuff (float duration)
	{
	}
	public void hurtDebuff (float duration)
	{
	}
	/// <summary>
	/// The loop body runs once, for i = 0: one camera shake, a 0.05 s wait, then network
	/// destruction of the model's photon view.
	/// </summary>
	IEnumerator TowerDieDoFootsteps()
	{
		Vector3 rot = new Vector3 (2, 0.5f, 1);
		for (int i = 0; i <1; i++) {

			ThinksquirrelSoftware.Utilities.CameraShake.Shake (4, Vector3.one, rot, .008f, 45f, .48f, 0.1f, true);
			yield return new WaitForSeconds (0.05f);
		}
		PhotonNetwork.Destroy (modelObject.GetPhotonView ());
	}
}
