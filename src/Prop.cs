using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gold pick-up on the map ("Map/GoldProp", a network scene object). On the master a soldier of
/// either player that steps onto its tile eats it for its team (JalnoBexManager.eatProp, RPC
/// OnPropEat to all); every client then gives that team's players parm1 crystal and the prop goes.
/// </summary>
public class Prop : MonoBehaviour
{
    /// <summary>
    /// The crystal a player of the eating team gains.
    /// </summary>
    public float parm1;
    /// <summary>
    /// The map file's second value; eating does not use it.
    /// </summary>
    public float parm2;
    /// <summary>
    /// The tile (the key in MapManager.props), set on the master.
    /// </summary>
    public Vector2 propPos;

    private bool isEaten = false;
    private bool isSent = false;
    private bool isDestroyed = false;

    void Update()
    {
        if (isEaten || isSent || !PhotonNetwork.isMasterClient)
        {
            return;
        }
        Manager manager = Manager.getInstance();
        if (manager == null || !manager.gameIsRun || manager.gameManager == null)
        {
            return;
        }
        Vector2 tile = manager.mapManager.worldPosToTilePos(transform.localPosition);
        foreach (KeyValuePair<TeamType, List<Element>> item in manager.gameManager.soldierManager.soldierDic)
        {
            if (item.Key != TeamType.Player1 && item.Key != TeamType.Player2)
            {
                continue;
            }
            foreach (Element element in item.Value)
            {
                if (!(element is SoldierBase) || element.modelObject == null)
                {
                    continue;
                }
                // Soldiers and props both sit under MapBG, so their local positions compare.
                Vector2 vt = manager.mapManager.worldPosToTilePos(element.modelObject.transform.localPosition);
                if ((int)vt.x == (int)tile.x && (int)vt.y == (int)tile.y)
                {
                    isSent = true;
                    JalnoBexManager.defaultManager.eatProp(propPos, item.Key);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Runs once on every client: each player of the team gains parm1 crystal, up to its maximum.
    /// </summary>
    public void eatProp(TeamType teamType)
    {
        if (isEaten)
        {
            return;
        }
        isEaten = true;
        Manager manager = Manager.getInstance();
        foreach (Player player in manager.playerManager.playerList.Values)
        {
            if (player.teamType == teamType)
            {
                long gold = player.gold + (long)parm1;
                if (player.goldMax > 0 && gold > player.goldMax)
                {
                    gold = player.goldMax;
                }
                manager.setGold(player, gold);
            }
        }
        destoryProp();
    }

    /// <summary>
    /// Hides the prop; the master removes it from the room. Safe to call again, as
    /// MapManager.cleanMap does for props already eaten.
    /// </summary>
    public void destoryProp()
    {
        if (this == null || isDestroyed)
        {
            return;
        }
        isDestroyed = true;
        isEaten = true;
        gameObject.SetActive(false);
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
