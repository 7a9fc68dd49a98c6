/*
 * Spawns a soldier card's units over the network. useCard stores its arguments, registers two
 * global event listeners and, for every card but ImperialParatrooper, at once starts a coroutine
 * that unregisters them, finds one spawn cell per soldier by a square spiral around the touch
 * point and instantiates each unit as a Photon scene object. An ImperialParatrooper first sends a
 * plane across the map; event_spawnsoldier_success after the plane has dropped spawns an entrance
 * animation, and a later event_paratroopErentranceAnima triggers the same spawn coroutine. The
 * listeners receive events for every team, so each handler filters on this card's teamType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SoldierCard : CardBase
{
    /// <summary>
    /// Set true only in checkisDelay and never cleared.
    /// </summary>
    private bool isDelay;
    /// <summary>
    /// Copies of the useCard arguments, kept so the event handlers can spawn later with the same
    /// values.
    /// </summary>
    private Vector3 position;
    private string cardName;
    private int playerId;
    private int cardId;
    private int cardLevel;
    private int useCardActionType;
    private int roadElementId;
    /// <summary>
    /// Set while the plane is in flight; clearing it in OnspawnSoldierSuccess is what lets
    /// OnParatroopSuccess spawn.
    /// </summary>
    private PlaneDelay planeDelay;
    /// <summary>
    /// Leg lengths of a square spiral, as searchSpawnaAblePos reads them: leg k moves
    /// spawnPosArray[k] cells in direction k % 4, so lengths 1,1,2,2,… up to 20,20 give 420 cells
    /// in all.
    /// </summary>
    int[] spawnPosArray = new int[] {1,1,2,2,3,3,4,4,5,5,6,6,7,7,8,8,9,9,10,10,11,11,12,12,13,13,14,14,15,15,16,16,17,17,18,18,19,19,20,20};

    ~SoldierCard(){
        UnRegisterEvent();
    }
    
    public override void useCard(Vector3 position, string cardName, int playerId,int cardId,int cardLevel, int useCardActionType, int roadElementId)
    {
        // Registering first means events raised while the plane flies reach this instance. For
        // cards spawned at once, the coroutine removes the listeners again before useCard returns,
        // because StartCoroutine runs the body synchronously up to its first yield.
        RegisterEvent();
        this.position = position;
        this.cardName = cardName;
        this.playerId = playerId;
        this.cardId = cardId;
        this.cardLevel = cardLevel;
        this.useCardActionType = useCardActionType;
        this.roadElementId = roadElementId;
                Debug.Log(cardId+"cardId");
            // checkisDelay must run after cardName and position are stored, since it reads both
            // fields.
            checkisDelay();

            if (!isDelay)
            {
                createSoldier(position, cardName, playerId, cardId, cardLevel, useCardActionType, roadElementId);
            }

    }
    
    private void checkisDelay()
    {
        if (cardName.Equals("ImperialParatrooper"))
        {
            Vector3 pos;
            float degrees;
            // A Player1 plane starts at x = -700 turned 90 degrees about z; every other team's
            // plane starts at x = 700 turned 270, both at the target's y and z.
            if (teamType == TeamType.Player1)
            {
                pos = new Vector3(-700 ,position.y,position.z);
                degrees = 90;
            }
            else
            {
                pos = new Vector3(700 ,position.y,position.z);
                degrees = 270;
            }

            // The team goes along as int instantiation data. The plane is placed under the MapBG
            // child of the map canvas's parent without keeping its world position, so pos is used
            // as a local position there.
            GameObject go = PhotonNetwork.InstantiateSceneObject("SoldierModel/Plane", pos, Quaternion.Euler(0, 0, degrees), 0, new object[]{(int)teamType});
            go.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"),false);

            planeDelay = go.GetComponent<PlaneDelay>();
            // The plane gets the touch point as its target; isDelay then stops useCard from
            // spawning now.
            planeDelay.targetPos = position;
            isDelay = true;
        }
    }

    private void createSoldier(Vector3 position ,string cardName ,int playerId,int cardId, int cardLevel, int useCardActionType, int roadElementId)
    {
        Manager.getInstance().StartCoroutine(createSoldierCoroutine(position,cardName,playerId,cardId,cardLevel,useCardActionType,roadElementId));
    }
    
    IEnumerator createSoldierCoroutine(Vector3 position ,string cardName ,int playerId,int cardId, int cardLevel, int useCardActionType, int roadElementId)
    {
        // In Defence mode, player teams always spawn at level 1; AI teams keep the level passed
        // in.
        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
        {
            if (teamType == TeamType.Player1 || teamType == TeamType.Player2)
            {
                cardLevel = 1;
            }
        }
        // Listeners are removed at the start, so at most one spawn run follows a single useCard.
        UnRegisterEvent();
        // The inherited soldierNum sets how many positions are searched; with 0 the array is empty
        // and nothing spawns.
        Vector3[] result= searchSpawnaAblePos(position,soldierNum);

        for (int i = 0; i < result.Length;i++)
        {
            position = result[i];
            // In a last attack, each found cell is replaced by a free tile from lastAttackUseCard.
            if (Manager.getInstance().isLastAttack)
            {
                position = lastAttackUseCard(position);
            }

            GameObject go = null;
            string raceStr=string.Empty;
            // Race and model name are both read from the level-1 card data, whatever cardLevel is;
            // only the instantiation data carries the real level.
            CardData resultCardData1 = GamePlayData.GetInstance().GetCardData(cardId, 1);
            CardRaceType crt =resultCardData1.genericData.raceType;
            // Science models sit directly under SoldierModel/, Fear and Nature ones in subfolders;
            // e.g. a Nature card with name2 X loads SoldierModel/Nature/X.
            switch (crt)
            {
                case CardRaceType.Science:
                    raceStr = string.Empty;
                    break;
                case CardRaceType.Fear:
                    raceStr =  "Fear/";
                    break;
                case CardRaceType.Nature:
                    raceStr =  "Nature/";
                    break;
            }

            CardData cardData =GamePlayData.GetInstance().GetCardData(cardId, 1);
            // cardName is overwritten with name2, which is what the prefab path and the
            // instantiation data carry.
            cardName = cardData.genericData.name2;
            int teamInt=0;
            // Teams map to 1–4 for the instantiation data; any other team sends 0.
            switch (teamType)
            {
                case TeamType.Player1: teamInt = 1; break;
                case TeamType.Player2: teamInt = 2; break;
                case TeamType.AI1: teamInt = 3; break;
                case TeamType.AI2: teamInt = 4; break;
            }
            // Every unit is placed at z = -3, whatever z the touch point had.
            position.z=-3f;
            
            
            // Units take the soldierModel prefab's rotation; the data array carries team, name2,
            // cardId, level, playerId, useCardActionType and roadElementId, in that order.
            go= PhotonNetwork.InstantiateSceneObject("SoldierModel/"+raceStr+cardName, position, soldierModel.transform.rotation, 0, new object[]{teamInt,cardName,cardId,cardLevel,playerId,useCardActionType,roadElementId});
            // One unit is spawned per end of frame, so a squad of N appears over N frames.
            yield return new WaitForEndOfFrame();
        }
        yield return 0;
        
    }

    /// <summary>
    /// Returns soldierCount positions. The first soldier takes the touch point itself if the spawn
    /// check passes; otherwise, and for every later soldier, the spiral is walked on from where it
    /// last stopped, because k, l, addX and addY are shared across soldiers. If the whole spiral is
    /// used up, the remaining entries keep the default zero vector. Defence mode uses
    /// checkDefenceSpawn and other modes use checkSpawn; the two branches are otherwise alike.
    /// </summary>
    public Vector3[] searchSpawnaAblePos(Vector3 position, int soldierCount)
    {
        int addX = 0;
        int addY = 0;
        Vector3[] result=new Vector3[soldierCount];
        int k = 0;
        int l = 0;
        for (int j = 0; j < soldierCount; j++)
        {
            if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
            {

                if (j == 0 && Manager.getInstance().mapManager.checkDefenceSpawn(position, cardId, teamType))
                {
                    result[j] = position;
                    continue;
                }
                bool flag = false;
                while (k < spawnPosArray.Length)
                {
                    // Example: legs 0–3 move +y 1, +x 1, -y 2, -x 2, giving offsets (0,1), (1,1),
                    // (1,0), (1,-1), (0,-1), (-1,-1); each offset is multiplied by tileSize.
                    while (l < spawnPosArray[k])
                    {
                        if (k % 4 == 0)
                        {
                            addY++;
                        }
                        else if (k % 4 == 1)
                        {
                            addX++;
                        }
                        else if (k % 4 == 2)
                        {
                            addY--;
                        }
                        else if (k % 4 == 3)
                        {
                            addX--;
                        }

                        Vector3 tempPos = new Vector3(position.x + Manager.getInstance().mapManager.tileSize * addX,
                            position.y + Manager.getInstance().mapManager.tileSize * addY,
                            position.z);
                        if (Manager.getInstance().mapManager.checkDefenceSpawn(tempPos, cardId, teamType))
                        {
                            flag = true;
                            result[j] = tempPos;
                        }

                        // The step counters advance before the break, so a cell found for one
                        // soldier is not offered again to the next.
                        if (l == spawnPosArray[k] - 1)
                        {
                            k++;
                            l = 0;
                        }
                        else
                        {
                            l++;
                        }
                        if (flag || k == spawnPosArray.Length)
                        {
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                    l = 0;
                }
            }
            else
            {

                if (j == 0 && Manager.getInstance().mapManager.checkSpawn(position, cardId, teamType))
                {
                    result[j] = position;
                    continue;
                }
                bool flag = false;
                while (k < spawnPosArray.Length)
                {
                    while (l < spawnPosArray[k])
                    {
                        if (k % 4 == 0)
                        {
                            addY++;
                        }
                        else if (k % 4 == 1)
                        {
                            addX++;
                        }
                        else if (k % 4 == 2)
                        {
                            addY--;
                        }
                        else if (k % 4 == 3)
                        {
                            addX--;
                        }

                        Vector3 tempPos = new Vector3(position.x + Manager.getInstance().mapManager.tileSize * addX,
                            position.y + Manager.getInstance().mapManager.tileSize * addY,
                            position.z);
                        if (Manager.getInstance().mapManager.checkSpawn(tempPos, cardId, teamType))
                        {
                            flag = true;
                            result[j] = tempPos;
                        }

                        if (l == spawnPosArray[k] - 1)
                        {
                            k++;
                            l = 0;
                        }
                        else
                        {
                            l++;
                        }
                        if (flag || k == spawnPosArray.Length)
                        {
                            break;
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                    l = 0;
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// Probes columns i from 0 up for Player1, or from nodeWidth-1 down to 1 for others, and in
    /// each column zigzags rows out from the middle: with nodeDepth 10, m goes 5, 6, 4, 7, 3, 8, 2,
    /// 9, 1 and stops at 10. The first slot not marked in hasSoldier is claimed and its tile
    /// returned; if none is free, the position comes back unchanged.
    /// </summary>
    private Vector3 lastAttackUseCard(Vector3 position)
    {
        Vector3 result=position;
        bool isFindEmpty = false;
        if (teamType == TeamType.Player1)
        {
            int j = 0;
            for (int i = 0; i < Manager.getInstance().mapManager.nodeWidth; i++)
            {
                int k = 1;
                if (isFindEmpty)
                {
                    break;
                }
                int m = Manager.getInstance().mapManager.nodeDepth / 2;
                while (m < Manager.getInstance().mapManager.nodeDepth)
                {
                    // hasSoldier is indexed by a running count of probes, starting at 1 here and
                    // at nodeDepth*nodeWidth-2 in the other branch, not by m and i.
                    j++;
                    if (!Manager.getInstance().mapManager.hasSoldier[j])
                    {
                        Debug.Log(i + "x" + m);
                        result =
                            Manager.getInstance().mapManager.tilePosToWorldPos(new Vector2(m, i));
                        Manager.getInstance().mapManager.hasSoldier[j] = true;
                        isFindEmpty = true;
                        break;
                    }
                    // Odd k steps up by k and even k steps down by k, which alternates above and
                    // below the middle row.
                    if (k % 2 == 1)
                    {
                        m += k;
                    }
                    else
                    {
                        m -= k;
                    }
				
                    k++;
                }
            }
        }
        else
        {
            int j = Manager.getInstance().mapManager.nodeDepth *
                    Manager.getInstance().mapManager.nodeWidth-1;
            for (int i = Manager.getInstance().mapManager.nodeWidth-1; i > 0; i--)
            {
                int k = 1;
                if (isFindEmpty)
                {
                    break;
                }
                int m = Manager.getInstance().mapManager.nodeDepth / 2;
                while (m < Manager.getInstance().mapManager.nodeDepth)
                {
                    j--;
                    if (!Manager.getInstance().mapManager.hasSoldier[j])
                    {
                        result =
                            Manager.getInstance().mapManager.tilePosToWorldPos(new Vector2(m, i));
                        Manager.getInstance().mapManager.hasSoldier[j] = true;
                        isFindEmpty = true;
                        break;
                    }
				
                    if (k % 2 == 1)
                    {
                        m += k;
                    }
                    else
                    {
                        m -= k;
                    }
				
                    k++;
                }
            }
        }
		
        return result;
    }
    
    /// <summary>
    /// Listeners are global and keyed by event name; RegisterEvent and UnRegisterEvent must stay
    /// paired, and each listener receives events for every team.
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<TeamType>("event_spawnsoldier_success",
            OnspawnSoldierSuccess);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<TeamType>("event_paratroopErentranceAnima",
            OnParatroopSuccess);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<TeamType>("event_spawnsoldier_success",
            OnspawnSoldierSuccess);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<TeamType>("event_paratroopErentranceAnima",
            OnParatroopSuccess);
    }

    /// <summary>
    /// Acts only on events for this card's team; spawning goes through createSoldier, whose
    /// coroutine then unregisters both listeners.
    /// </summary>
    public void OnParatroopSuccess(TeamType teamType)
    {
        // planeDelay is cleared at this card's own drop; before it, a landing spawns nothing.
        if (teamType == this.teamType && planeDelay == null)
        {
            createSoldier(position, cardName, playerId, cardId, cardLevel, useCardActionType, roadElementId);
        }
    }

    /// <summary>
    /// Needs all three: a delayed card, a plane still referenced, and that plane reporting
    /// isDropped; events before the drop are ignored.
    /// </summary>
    public void OnspawnSoldierSuccess(TeamType teamType)
    {
        if (isDelay && planeDelay != null && planeDelay.isDropped)
        {
            if (teamType == this.teamType)
            {
                // The entrance animation plays only for a delayed paratrooper spawn of this card's
                // own team, once, when this card's own plane drops.
                planeDelay = null;
                // The animation object is parented under MapBG without keeping its world position,
                // so the touch position acts as a local position there, as for the plane.
                GameObject go = PhotonNetwork.InstantiateSceneObject("Map/ParatroopErentranceAnima", position,
                    Quaternion.Euler(0, 0, 0), 0, new object[]{(int) teamType});
                go.transform.SetParent(
                    Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);
            }
        }
    }
    
}
