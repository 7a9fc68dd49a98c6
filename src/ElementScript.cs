/*
 * Component on an element's model that links back to its Element through self and mirrors health
 * and shield values for the UI bars. On the master client it copies the target's local position
 * into self.targetPos each frame. When destroyed, it spawns a death particle chosen by race,
 * removes the element from the soldier list and, for towers, also leaves a pit and removes the
 * tower from the tower list. changeBlood refreshes the bars and ends the game when a Home's health
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using ExitGames.Client.Photon;
public class ElementScript :MonoBehaviour
{

	Element target;
	Element attacker;
	public Element self;
	public float health;
	public	float healthMax;
	public GameObject bloodGameObject;
	public TeamType teamType;
	public float preHealth;
	public	float dieSelfGas;
	public	float dieEnemyGas;
	public	float dieCrystal;
	public bool hasBullet;
	public bool hasbeAttackEffect;
	public bool isinfightingBeAttackEffect;
	public bool isInfightingElement;
	public bool hasattackEffect;
	public Image bloodImage;
	/// <summary>
	/// 1 means full health; changeBlood recomputes it as health / healthMax.
	/// </summary>
	public float healthScale =1;
	public float shieldNum ;		
	public float preShieldNum ;		
	public float shieldNumMax ;		
	public Image shieldImage;
	public bool canAttack=true;

	void Start ()
	{
	}

	void Update ()
	{
		// Runs only on the master client and only while the target's model still exists.
		if (PhotonNetwork.isMasterClient && self.target != null && self.target.modelObject != null)
		self.targetPos = self.target.modelObject.transform.localPosition;
	}

	void OnDestroy ()
	{

		if (self != null && self.soldierBlood != null) {
			// The race comes from card data looked up by cardId at level 1, whereas the tower
			// branch below uses self.raceType.
			CardData cardData = GamePlayData.GetInstance ().GetCardData (self.cardId, 1);
			GameObject particle;
			// Science and any unlisted race use the same soldier death effect.
			switch (cardData.genericData.raceType) {
			case CardRaceType.Nature:
				particle = GameSceneResourScript.NatureDieEffect;
				break;
			case CardRaceType.Fear:
				particle = GameSceneResourScript.FearDieEffect;
				break;
			case CardRaceType.Science:
				particle = GameSceneResourScript.SoldierDieEffect;
				break;
			default:
				particle = GameSceneResourScript.SoldierDieEffect;
				break;
			}
			// This writes the scale onto the shared prefab, not the spawned copy, so it persists
			// for later spawns; for example, radius 11.2 gives 2.
			particle.GetComponent<ScaleParticles> ().ScaleSize = self.radius / 5.6f;
			GameObject particleGameObject = (GameObject)Instantiate (particle, self.modelObject.transform.position, particle.transform.rotation);

			self.soldierBlood.destoryBlood ();
		}

		// soldierDic[teamType] is indexed directly, so a list must exist for this team; the
		// element is removed only if present.
		if (Manager.getInstance () != null && Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType].Contains (self)) {
			Manager.getInstance ().gameManager.soldierManager.soldierDic [teamType].Remove (self);
		}

//		单位死亡产生特效:炸裂特效、炸裂贴图。

		if (self != null && "Tower".Equals (self.GetType ().ToString ()) && Manager.getInstance () != null && Manager.getInstance ().gameManager.towerManager.towersDic [teamType].Contains ((Tower)self)) {
			// The tower branch has its own death particle, chosen from self.raceType.
			GameObject particle;
			switch (self.raceType) {
			case CardRaceType.Nature:
				particle = GameSceneResourScript.NatureDieEffect;
				break;
			case CardRaceType.Fear:
				particle = GameSceneResourScript.FearDieEffect;
				break;
			case CardRaceType.Science:
				particle = GameSceneResourScript.SoldierDieEffect;
				break;
			default:
				particle = GameSceneResourScript.SoldierDieEffect;
				break;
			}
			particle.GetComponent<ScaleParticles> ().ScaleSize = self.radius / 5.6f;
			GameObject particleGameObject = (GameObject)Instantiate (particle, self.modelObject.transform.position, particle.transform.rotation);
			// The pit prefab is scaled to 0.2 before it is copied, and the copy is then lowered 10
			// units below the model.
			GameSceneResourScript.pitGo.transform.localScale = new Vector3 (0.2f,0.2f,0.2f);
			GameObject pitGameObject = (GameObject)Instantiate (GameSceneResourScript.pitGo, self.modelObject.transform.position,GameSceneResourScript.pitGo.transform.rotation);
			pitGameObject.transform.position = pitGameObject.transform.position + new Vector3(0,-10,0); 
			// Removes the tower from towersDic, which the condition above confirmed contains it.
			Manager.getInstance ().gameManager.towerManager.towersDic [teamType].Remove ((Tower)self);
		}
	
	}
	/// <summary>
	/// 扣血
	/// </summary>
	public void changeBlood ()
	{
		// Fill equals health / healthMax; for example, 30 / 120 gives 0.25. The bar is blue by
		// default, red for Player2 and purple for both AI teams.
		if (bloodImage!=null) {
			healthScale = health / healthMax;
			bloodImage.fillAmount = health / healthMax;
			bloodImage.color = new Color (0.015f, 0.35f, 1);
			if (teamType == TeamType.Player2) {
				bloodImage.color = Color.red;
			} else if (teamType == TeamType.AI1) {
				bloodImage.color = new Color (0.61f, 0, 1);
			} else if (teamType == TeamType.AI2) {
				bloodImage.color = new Color (0.61f, 0, 1);
			}

		}

		// The shield bar is handled only for units whose exact type name is neither Tower nor
		// Home.
		if (self != null && self.shieldSR != null && shieldImage!=null  && !self.GetType().ToString().Equals("Tower")&& !self.GetType().ToString().Equals("Home")) {
			if (shieldNum > 0) {
				shieldImage.enabled = true;
				self.shieldSR.gameObject.SetActive (true);
				shieldImage.fillAmount = shieldNum/shieldNumMax;
			} else {
				// An empty shield hides both the bar and the shield sprite and updates
				// self.currentBuffStatus.
				shieldImage.enabled = false;
				self.shieldSR.gameObject.SetActive (false);
				self.currentBuffStatus =109;
			}
		}
		if (JalnoBexManager.defaultManager.isReplay) {
		}
		// The gameIsRun check makes the winner call and the flags run only once, even if health
		// stays at or below zero.
		if ("Home".Equals (self.GetType().ToString()) && health <= 0&&Manager.getInstance().gameIsRun) {
			Manager.getInstance ().setGameWinner (teamType);
			Manager.getInstance ().gameIsRun = false;
			Manager.getInstance().hoomIsDie=true;

		}

	}


}
