/*
 * Damage routines that decide which Elements an attack reaches and call beAttack on each. Reach is
 * tested in three ways: sector checks from a transform (IsInSector), edge-to-edge distance from
 * the Sprite child's renderer width (calSoldierDistance and inline copies), and physics raycasts
 * for line and screen-point attacks. Most routines share one type filter: a unit is hit when its
 * actionType equals the attacker's attackType, the attacker is Hyb, or the unit is a Tower. The
 * two tower routines also attach a BuffComponent whose strength and duration are parsed from the
 * attacker's extValue strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackAction
{
    //单体攻击 
	public void infightBaseAttack(Element attacker,Element target){
				// No range or type check is made here; the caller has already chosen the target.
				target.beAttack(attacker,attacker.attackNum);
	}
    /**
     * 扇形范围检测，AOE近战技能
     * */
    public void infightAroundAttack(Element attacker, List<Element> elements)
    {
        foreach (Element target in elements)
        {
            // The sector starts at the attacker's model, and the attacker's radius is subtracted
            // from the distance.
            if (IsInSector(attacker.modelObject.transform, target.modelObject.transform, attacker.aoeAround, attacker.attackAngle, target.radius, attacker.radius))
            {
                // Type filter: same movement layer, a hybrid attacker, or a tower target.
                if (target.actionType == attacker.attackType ||
                attacker.attackType == CardUnitType.Hyb ||
                target.actionType == CardUnitType.Tower)
                {
                    target.beAttack(attacker, attacker.attackNum);
                }
            }
        }
    }
    /**
     * 判断是否在扇形之内（角度除以二，方便Y-180°和X-180°）
     * source起始角度，target目标角度，radius半径长度，angle扇形角度
     * source原点，target目标角度
     * */
    public static bool IsInSector(Transform source, Transform target, float radius, float angle,float enemyRadius,float selfRadius)
    {
        // a is the centre-to-centre distance reduced by selfRadius.
        float a = Mathf.Abs(Vector3.Distance(source.position, target.position))-selfRadius;
        // b is the unsigned angle between source.forward and the direction to the target, from 0
        // to 180 degrees.
        float b = Vector3.Angle(target.position - source.position, source.forward);
        // Example: distance 120, selfRadius 20, radius 150 and angle 90 give a = 100 < 150. A
        // target 30 degrees off forward gives b = 30 < 45, so it is inside.
        if (a < radius && b < angle / 2.0f && b > -(angle / 2.0f))                 //半径可以根据玩家站位进行检测调试
            return true;
        return false;
    }

    /**
     * 判断是否在扇形之内（角度除以二，方便Y-180°和X-180°）
     * source起始角度，target目标角度，radius半径长度，angle扇形角度
     * */
    public static bool IsInSector(Vector3 source, Vector3 target, float radius, float angle,float enemyRaduys)
    {
        // This overload tests an axis-aligned square on x and y instead of a circle and an angle:
        // radius 50, enemyRaduys 10 and |dx| 55 give 45 < 50, which passes on that axis.
        if (Mathf.Abs(source.x - target.x) - enemyRaduys < radius && Mathf.Abs(source.y - target.y) - enemyRaduys < radius)                 //半径可以根据玩家站位进行检测调试
            return true;
        return false;
    }

    /********冲刺算法目前由附着状态完成********/
    public static void Sprint()
    {
    }
    //类子弹形穿透ATTACKAROUND
    public static void longRangAttack(Element attacker,Element target,List<Element> enemys){
        // Splash part: enemies around the target, using the target's position and facing as the
        // sector origin and each enemy's own radius as the subtracted value. The main target is
        // excluded here so it is not hit twice.
        for (int i = enemys.Count - 1; i >= 0; i--)
        {
            if (IsInSector(target.modelObject.transform, enemys[i].modelObject.transform, attacker.aoeAround, attacker.attackAngle, target.radius, enemys[i].radius))
            {
                if (enemys[i].actionType == attacker.attackType ||
                attacker.attackType == CardUnitType.Hyb ||
                enemys[i].actionType == CardUnitType.Tower)
                {
                    if (enemys[i] != target)
                    {
                        enemys[i].beAttack(attacker, attacker.attackNum);
                    }
                }
            }
        }
        // The main target is hit only if it is still in range by sprite widths: distance 200,
        // attacker width 40 and target width 60 give |200 - 20| = 180 <= attackAround 150 + 30, so
        // it hits.
        if (attacker != null && attacker.modelObject!=null && target != null && target.modelObject != null)
        {
            //修改距离计算 不是自动目标 攻击距离为检测距离
            if (Mathf.Abs(Vector3.Distance(attacker.modelObject.transform.position, target.modelObject.transform.position) - attacker.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2.0f) <= attacker.attackAround + target.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2.0f)
            {
                target.beAttack(attacker, attacker.attackNum);
            }
        }
    }

    //塔 减缓
    public static void longRangAttackReduceSpeed(Element attacker,Element target,List<Element> enemys){

        // Home-structure hit: this happens only when the target's team has an entry in homeDic and
        // the attacker is within attackAround + 200 of its targetHome. The home must also fall in
        // the sector centred on the target.
        if (target != null && Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(target.teamType))
        {
            if (attacker != null && attacker.modelObject != null)
            {
                //修改距离计算 不是自动目标 攻击距离为检测距离
                if (Mathf.Abs(Vector3.Distance(attacker.modelObject.transform.position, attacker.targetHome.modelObject.transform.position)) < attacker.attackAround + 200f)
                {
                    if (IsInSector(target.modelObject.transform, attacker.targetHome.modelObject.transform, attacker.aoeAround, attacker.attackAngle, target.radius, attacker.radius))
                    {
                        attacker.targetHome.beAttack(attacker, attacker.attackNum);
                    }
                }

            }
        }

        // Next, every enemy in the sector around the target that passes the type filter is hit.
        for (int i = enemys.Count - 1; i >= 0; i--)
        {
            if (IsInSector(target.modelObject.transform, enemys[i].modelObject.transform, attacker.aoeAround, attacker.attackAngle, target.radius, attacker.radius))
            {
                if (enemys[i].actionType == attacker.attackType ||
                attacker.attackType == CardUnitType.Hyb ||
                enemys[i].actionType == CardUnitType.Tower)
                {
                    //塔攻击减速
                    if (!enemys[i].GetType().ToString().Equals("Tower"))
                    {
                        enemys[i].currentBuffStatus = 1f;

                        // A new BuffComponent is added on every hit, so repeated hits stack
                        // separate components. extValue[0] is the slow as a percent of nomarlSpeed
                        // and extValue[1] is the duration in seconds; float.Parse throws on text
                        // that is not a number.
                        BuffComponent buffComponent = enemys[i].modelObject.AddComponent<BuffComponent>();
                        buffComponent.buffName = "ReduceSpeed";
                        buffComponent.buffParm1 = float.Parse(attacker.extValue[0]);
                        buffComponent.duration = float.Parse(attacker.extValue[1]);
                        buffComponent.buffType = BuffType.ReduceSpeed;
                        buffComponent.magicNum = 0;
                        buffComponent.startBuff();
                    }
                    enemys[i].beAttack(attacker, attacker.attackNum);
                }
            }
        }
    }

    //塔 中毒
    public static void longRangAttackDot(Element attacker, Element target, List<Element> enemys)
    {
        // Same home-structure hit as the slowing variant; target and attacker must be non-null
        // when this runs.
        if (Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(target.teamType))
        {
            if (Mathf.Abs(Vector3.Distance(attacker.modelObject.transform.position, attacker.targetHome.modelObject.transform.position)) < attacker.attackAround + 200f)
            {
                if (IsInSector(target.modelObject.transform, attacker.targetHome.modelObject.transform, attacker.aoeAround, attacker.attackAngle, target.radius, attacker.radius))
                {
                    attacker.targetHome.beAttack(attacker, attacker.attackNum);
                }

            }
        }

        for (int i = enemys.Count - 1; i >= 0; i--)
        {
            if (IsInSector(target.modelObject.transform, enemys[i].modelObject.transform, attacker.aoeAround, attacker.attackAngle, target.radius, attacker.radius))
            {
                if (enemys[i].actionType == attacker.attackType ||
                attacker.attackType == CardUnitType.Hyb ||
                enemys[i].actionType == CardUnitType.Tower)
                {
                    if (!enemys[i].GetType().ToString().Equals("Tower"))
                    {
                        enemys[i].currentBuffStatus = 2f;
                        
                        // extValue[0] is used raw as the damage per tick (magicNum), and
                        // extValue[1] as the number of one-second ticks that BuffComponent.dot
                        // delivers.
                        BuffComponent buffComponent = enemys[i].modelObject.AddComponent<BuffComponent>();
                        buffComponent.buffName = "poisoning";
                        buffComponent.buffParm1 = float.Parse(attacker.extValue[0]);
                        buffComponent.duration = float.Parse(attacker.extValue[1]);
                        buffComponent.buffType = BuffType.Poisoning;
                        buffComponent.magicNum = float.Parse(attacker.extValue[0]);
                        buffComponent.startBuff();
                    }
                    enemys[i].beAttack(attacker, attacker.attackNum);
                }
            }
        }
        
    }

    //直线魔法攻击--智慧之珠
    public static void lineAttack(Element attacker,Vector3 origin,Vector3 endPoint)
    {
        // The ray is cast for exactly the origin-to-endPoint length, so only colliders between the
        // two points are returned, in no guaranteed order.
        Vector3 direction = (endPoint - origin).normalized;
        RaycastHit[] hits = Physics.RaycastAll(origin, direction, Mathf.Abs(Vector3.Distance(endPoint, origin)));
        if (hits.Length > 0)
        {
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider!=null && hit.collider.gameObject != null && hit.collider.gameObject.GetComponent<ElementScript>() != null)
                {
                    // Only colliders carrying an ElementScript count, and units on the attacker's
                    // team are skipped.
                    Element enemy = hit.collider.gameObject.GetComponent<ElementScript>().self;
                    //2017-9-23 自己人
                    if (enemy.teamType != attacker.teamType)
                    {
                        if (enemy.actionType == attacker.attackType ||
                        attacker.attackType == CardUnitType.Hyb ||
                        enemy.actionType == CardUnitType.Tower)
                        {
                            //修改距离计算 不是自动目标 攻击距离为检测距离
                            if (Mathf.Abs(Vector3.Distance(attacker.modelObject.transform.position, enemy.modelObject.transform.position) - attacker.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2.0f) <= attacker.attackAround + enemy.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2.0f)
                            {
                                // Besides lying on the ray, each enemy must be within attackAround
                                // of the attacker by sprite-width distance, so the line reaches no
                                // further than the attacker's range.
                                enemy.beAttack(attacker, attacker.attackNum);
                            }

                        }
                    }
                }
            }
        }
    }

    //孤注一掷--单体穿透攻击--旋涡
    public static void singleTrajectoryAttack(Element attacker,TeamType teamType,Vector3 attackPos){
        // attackPos is projected to the screen and a ray is cast from the main camera through that
        // pixel, so every collider under that point on screen is hit, with no range limit from the
        // attacker.
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(attackPos));
        RaycastHit[] hits = Physics.RaycastAll(ray);
        if (hits.Length > 0)
        {
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider != null && hit.collider.gameObject != null && hit.collider.gameObject.GetComponent<ElementScript>() != null)
                {
                    Element enemy = hit.collider.gameObject.GetComponent<ElementScript>().self;
                    //2017-9-23 自己人
                    if (enemy.teamType != teamType)
                    {
                        if (enemy.actionType == attacker.attackType ||
                        attacker.attackType == CardUnitType.Hyb ||
                        enemy.actionType == CardUnitType.Tower)
                        {
                            enemy.beAttack(attacker, attacker.attackNum);
                        }
                    }
                }
            }
        }
    }

    //计算距离-计算士兵与士兵的距离并排除士兵自身的半径，一键投弹需要使用另外的方法
    public static float calSoldierDistance(Element source, Element target)
    {
        // Ground units subtract both half-widths: distance 100, source Sprite width 40 and target
        // width 30 give |100 - 20| - 15 = 65. Air units subtract only the target's half-width,
        // giving 85. Each model's Sprite child must have a Renderer.
        if (source != null && target != null && source.modelObject != null && target.modelObject != null && source.actionType!=CardUnitType.Air)
        {
            return Mathf.Abs(Vector3.Distance(source.modelObject.transform.position, target.modelObject.transform.position) - source.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2.0f) - target.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2.0f;
        }else if (source != null && target != null && source.modelObject != null && target.modelObject != null && source.actionType==CardUnitType.Air){
            return Mathf.Abs(Vector3.Distance(source.modelObject.transform.position, target.modelObject.transform.position)) - target.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.x / 2.0f;
        }
        // 9999 marks a missing side or model; the shoot methods compare it with attackAround and
        // treat it as out of range.
        return 9999f;
    }


}
