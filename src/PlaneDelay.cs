using UnityEngine;

/// <summary>
/// The paratroop plane (network scene object "SoldierModel/Plane"). SoldierCard sends it in from
/// the team's side (x = -700 for Player1, +700 otherwise) and waits for it; on the master it flies
/// across the map, and over targetPos it announces the drop (event_spawnsoldier_success for its
/// team), on which the card plays the landing and spawns the paratroopers. It leaves the room at
/// the other side. Other clients follow the position PlanePhotonViewObserver syncs.
/// </summary>
public class PlaneDelay : MonoBehaviour
{
    /// <summary>
    /// The drop point, in MapBG's space (set by SoldierCard).
    /// </summary>
    public Vector3 targetPos;
    /// <summary>
    /// Set from the instantiation data by PlanePhotonViewObserver.
    /// </summary>
    public TeamType teamType;
    public float speed = 400f;
    /// <summary>
    /// How far from the centre the plane starts and ends (SoldierCard starts it at 700).
    /// </summary>
    public float endX = 700f;

    /// <summary>
    /// Set at the drop; the card that sent this plane spawns only on its own plane's drop.
    /// </summary>
    public bool isDropped = false;
    private bool isGone = false;

    void Update()
    {
        if (isGone || !PhotonNetwork.isMasterClient)
        {
            return;
        }
        float dir = teamType == TeamType.Player1 ? 1f : -1f;
        Vector3 pos = transform.localPosition;
        pos.x += dir * speed * Time.deltaTime;
        transform.localPosition = pos;

        if (!isDropped && (pos.x - targetPos.x) * dir >= 0)
        {
            isDropped = true;
            EventDispatcher.GetInstance().MainEventManager.TriggerEvent<TeamType>("event_spawnsoldier_success", teamType);
        }
        if (pos.x * dir >= endX)
        {
            isGone = true;
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
