/*
 * Applies a magic card's area effect when the card is played. useCard first looks up the card's
 * data by cardId to get its acting team. It then builds the list of teams to affect from the local
 * player's friend and target lists, depending on whether the local player played the card and
 * whether the acting team is Player1. It plays the card's sound and branches on soldierBaseName:
 * each branch walks the soldiers of every listed team, picks those within range/2 of the touch
 * position, and damages, heals, shields or attaches a BuffComponent to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicCard : CardBase
{

    /// <summary>
    /// The switch in useCard compares soldierBaseName with these exact, case-sensitive strings; a
    /// name that matches none of them plays the sound and then changes nothing.
    /// </summary>
    public const string SlowDownBleeding= "SlowDownBleeding";
    public const string InstantDamage= "InstantDamage";
    public const string SlowDown= "SlowDown";
    public const string Shield= "Shield";
    public const string Blind= "Blind";
    public const string Healing= "Healing";
    public const string Frozen= "Frozen";
    
    /// <summary>
    /// Rebuilt on every useCard call. In the two branches that assign it without copying, it is the
    /// local player's own stored list object, so adding to it there would change that player's
    /// list.
    /// </summary>
    private List<TeamType> targetTypeList;
    private List<TeamType> friendTypeList;
    
    /// <summary>
    /// position is compared with each unit's modelObject localPosition, so both must be in the same
    /// coordinate space.
    /// </summary>
    public override void useCard(Vector3 position, string cardName, int playerId, int cardId, int cardLevel,
        int useCardActionType, int roadElementId)
    {
        // The card table is indexed directly by cardId; only the acting team is read from it here,
        // into the inherited actTeam field.
        var cardBaseData=GamePlayData.GetInstance().getAllCardData()[cardId];
        actTeam =cardBaseData.genericData .actTeam;
        // A card played by another player flips the point of view: with actTeam Player1 it hits
        // the local player's targets, otherwise the local player's friends plus both AI teams.
        // When the local player played it, Player1 hits the local friends, and any other acting
        // team hits the local targets plus both AI teams.
        if (playerId != Manager.getInstance().playerManager.getSelfPlayer().playerId)
        {
            if (actTeam == TeamType.Player1)
            {
                targetTypeList = Manager.getInstance().playerManager.getSelfPlayer().targetTypeList;
            }
            else
            {
                // This copies the local player's own list, so the AI1/AI2 added next do not go into
                // that stored list. Any team repeated in the list has its units hit once per repeat.
                targetTypeList = new List<TeamType>(Manager.getInstance().playerManager.getSelfPlayer().friendTypeList);
                targetTypeList .Add(TeamType.AI1);targetTypeList .Add(TeamType.AI2);
            }
        }
        else
        {
            if (actTeam == TeamType.Player1)
            {
                targetTypeList = Manager.getInstance().playerManager.getSelfPlayer().friendTypeList;
            }
            else
            {
                targetTypeList = new List<TeamType>(Manager.getInstance().playerManager.getSelfPlayer().targetTypeList);
                targetTypeList .Add(TeamType.AI1);targetTypeList .Add(TeamType.AI2);
            }
        }
        // The sound name is the cardName argument plus "Show", e.g. a cardName of "Frozen" plays
        // "FrozenShow"; it plays before the switch, whatever effect, if any, follows.
        AudioManager.defaultManager.PlayEffect(cardName+"Show");
        // The effect is chosen by the inherited soldierBaseName, not by cardName, which only names
        // the sound.
        switch (soldierBaseName)
        {
                case SlowDownBleeding:
                    foreach (TeamType team in targetTypeList)
                    {
                        // Teams with no entry in soldierDic are skipped; the same guard opens
                        // every branch below.
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(team))
                        {
                            List<Element> list =Manager.getInstance().gameManager.soldierManager.soldierDic[team];
                            // Counting down keeps the indices of unvisited units valid if the
                            // current unit is removed from the list during the pass; every branch
                            // loops this way.
                            for (int i = list.Count-1; i >= 0; i--)
                            {
                                // range/2 is passed as the radius with a 360 sweep and a unit
                                // radius of 0. The Tower test compares the full runtime type name,
                                // so it only excludes units whose class is exactly Tower in the
                                // global namespace, not subclasses.
                                if(AttackAction.IsInSector(position,list[i].modelObject.transform.localPosition,range/2,360,0)&& !list[i].GetType().ToString().Equals("Tower"))
                                {
                                    list[i].currentBuffStatus = 1f;
                                    // AddComponent adds a fresh BuffComponent each time, so
                                    // casting again on the same unit stacks another component
                                    // rather than refreshing the old one.
                                    var buffComponent = list[i].modelObject.AddComponent<BuffComponent>();
                                    buffComponent .buffName = "ReduceSpeed" ;
                                    // Both components of this branch take buffParm1 and
                                    // buffDuration, and both take buffParm2, not magicNum, as
                                    // their magicNum.
                                    buffComponent.buffParm1 = buffParm1;
                                    buffComponent.duration = buffDuration;
                                    buffComponent.buffType = BuffType.ReduceSpeed;
                                    buffComponent.magicNum = buffParm2;
                                    buffComponent .startBuff();
                                    
                                    // The second component carries the Poisoning buff and sets no
                                    // buffName, unlike the first.
                                    var buffComponent2 = list[i].modelObject.AddComponent<BuffComponent>();
                                    buffComponent2.buffParm1 = buffParm1;
                                    buffComponent2.duration = buffDuration;
                                    buffComponent2.buffType = BuffType.Poisoning;
                                    buffComponent2.magicNum = buffParm2;
                                    buffComponent2 .startBuff();
                                }
                            }
                        }
                    }
                break;
                    case InstantDamage:
                    foreach (TeamType team in targetTypeList)
                    {
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(team))
                        {
                            List<Element> list =Manager.getInstance().gameManager.soldierManager.soldierDic[team];
                           
                            for (int i = list.Count-1; i >= 0; i--)
                            {
                            
                                // Only this branch passes the unit's own radius as the last
                                // argument; the other branches pass 0.
                                if(AttackAction.IsInSector(position,list[i].modelObject.transform.localPosition,range/2,360,list[i].radius))
                                {
                                    if (!list[i].GetType().ToString().Equals("Tower"))
                                    {
                                        // beAttack is called with no attacker. Example: magicNum
                                        // 100 deals 100 to an ordinary unit and 100 / 2 = 50 to a
                                        // Tower.
                                        list[i].beAttack(null, magicNum);
                                    }
                                    else
                                    {
                                        list[i].beAttack(null, magicNum / 2);
                                    }
                                }
                            }
                        }
                        
                        // Homes are checked for each listed team whether or not that team has
                        // soldiers, always take half damage, and pass their own radius to the
                        // range test.
                        if (Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(team))
                        {
                            foreach (Home home in Manager.getInstance().gameManager.homeManager.homeDic[team])
                            {
                                if(AttackAction.IsInSector(position,home.modelObject.transform.localPosition,range/2,360,home.radius))
                                {
                                    // The cast fixes the attacker argument's type as Element for
                                    // overload resolution.
                                    home.beAttack((Element) null, magicNum/2);
                                }
                            }
                        }
                    }
                break;
                        case SlowDown:
                    foreach (TeamType team in targetTypeList)
                    {
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(team))
                        {
                            List<Element> list =Manager.getInstance().gameManager.soldierManager.soldierDic[team];
                            for (int i = list.Count-1; i >= 0; i--)
                            {
                                if(AttackAction.IsInSector(position,list[i].modelObject.transform.localPosition,range/2,360,0)&& !list[i].GetType().ToString().Equals("Tower"))
                                {
                                    list[i].currentBuffStatus = 1f;
                                    var buffComponent = list[i].modelObject.AddComponent<BuffComponent>();
                                    buffComponent .buffName = "ReduceSpeed" ;
                                    buffComponent.buffParm1 = buffParm1;
                                    buffComponent.duration = buffDuration;
                                    buffComponent.buffType = BuffType.ReduceSpeed;
                                    // Unlike SlowDownBleeding, this slow passes the card's
                                    // magicNum to the buff.
                                    buffComponent.magicNum = magicNum;
                                    buffComponent .startBuff();
                                }
                            }
                        }
                    }
                break;
                        case Shield:
                    foreach (TeamType team in targetTypeList)
                    {
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(team))
                        {
                            List<Element> list =Manager.getInstance().gameManager.soldierManager.soldierDic[team];
                            for (int i = list.Count-1; i >= 0; i--)
                            {
                                if(AttackAction.IsInSector(position,list[i].modelObject.transform.localPosition,range/2,360,0)&& !list[i].GetType().ToString().Equals("Tower"))
                                {
                                    // The shield amount and its maximum are both set to magicNum,
                                    // on the element and on its elementScript, so a new shield
                                    // replaces any remaining one rather than adding to it.
                                    list[i].shieldNum = magicNum;
                                    var buffComponent = list[i].modelObject.AddComponent<BuffComponent>();
                                    list[i].currentBuffStatus = 108f;
                                    buffComponent.buffName = "shield";
                                    list[i].shieldNumMax = magicNum;
                                    list[i].elementScript.shieldNum = magicNum;
                                    list[i].elementScript.shieldNumMax = magicNum;
                                    buffComponent.buffType = BuffType.Shield;
                                    // A 1-point beAttack with no attacker is applied after the
                                    // shield values are written and before the buff starts.
                                    list[i].beAttack(null,1);
                                    // No duration or buffParm1 is set on this component, so it
                                    // starts with whatever values BuffComponent has by default.
                                    buffComponent .startBuff();
                                }
                            }
                        }
                    }
                break;
                        case Blind:
                    foreach (TeamType team in targetTypeList)
                    {
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(team))
                        {
                            List<Element> list =Manager.getInstance().gameManager.soldierManager.soldierDic[team];
                            for (int i = list.Count-1; i >= 0; i--)
                            {
                                if(AttackAction.IsInSector(position,list[i].modelObject.transform.localPosition,range/2,360,0)&& !list[i].GetType().ToString().Equals("Tower"))
                                {
                                    list[i].currentBuffStatus = 104f;
                                    var buffComponent = list[i].modelObject.AddComponent<BuffComponent>();
                                    buffComponent .buffName = "growblind" ;
                                    buffComponent.buffParm1 = buffParm1;
                                    buffComponent.duration = buffDuration;
                                    buffComponent.buffType = BuffType.Blind;
                                    buffComponent.magicNum = magicNum;
                                    buffComponent .startBuff();
                                }
                            }
                        }
                    }
                break;
                        case Healing:
                    foreach (TeamType team in targetTypeList)
                    {
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(team))
                        {
                            List<Element> list =Manager.getInstance().gameManager.soldierManager.soldierDic[team];
                            for (int i = list.Count-1; i >= 0; i--)
                            {
                                if(AttackAction.IsInSector(position,list[i].modelObject.transform.localPosition,range/2,360,0)&& !list[i].GetType().ToString().Equals("Tower"))
                                {
                                    // The gain is healthMax times magicNum, then capped at
                                    // healthMax: with healthMax 200 and a gain of 50, a unit at
                                    // 180 ends at 200 rather than 230.
                                    list[i].health += list[i].healthMax * (magicNum);
                                    if (list[i].health > list[i].healthMax)
                                    {
                                        list[i].health = list[i].healthMax;
                                    }
                                    // The new health is copied to elementScript and changeBlood is
                                    // then called on it; Healing adds no BuffComponent, so it
                                    // takes effect once.
                                    list[i].elementScript.health = list[i].health;
                                    list[i].elementScript.changeBlood();
                                }
                            }
                        }
                    }
                break;
                        case Frozen:
                    foreach (TeamType team in targetTypeList)
                    {
                        if (Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(team))
                        {
                            List<Element> list =Manager.getInstance().gameManager.soldierManager.soldierDic[team];
                            for (int i = list.Count-1; i >= 0; i--)
                            {
                                if(AttackAction.IsInSector(position,list[i].modelObject.transform.localPosition,range/2,360,0)&& !list[i].GetType().ToString().Equals("Tower"))
                                {
                                    list[i].currentBuffStatus = 106f;
                                    var buffComponent = list[i].modelObject.AddComponent<BuffComponent>();
                                    buffComponent .buffName = "Frezon" ;
                                    buffComponent.buffParm1 = buffParm1;
                                    buffComponent.duration = buffDuration;
                                    buffComponent.buffType = BuffType.Frozen;
                                    buffComponent.magicNum = magicNum;
                                    
                                    buffComponent.startBuff();
                                }
                            }
                        }
                    }
                break;
        }
    }
    
}
