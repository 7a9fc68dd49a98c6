/*
 * Makes this component the shared AiManager, loads a seeker prefab, and gives the behaviour tree
 * on the same GameObject a copy of a tree asset picked by name. GetPath runs pathfinding requests.
 * It borrows a seeker from the "Bullet" pool, asks for a path between the map positions of two
 * elements, and turns each node of the result into a world position. It hands that list to the
 * caller's callback and then returns the seeker to the pool. stopAI switches the tree off.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;
using PathologicalGames;

/// <summary>
/// ai管理者,进入游戏后会在场景创建一个
/// </summary>
public class AiManager : MonoBehaviour
{
	/// <summary>
	/// 默认ai管理
	/// </summary>
    [System.NonSerialized]
	public static AiManager defaultMgr;
	
	/// <summary>
	/// ai行为树预设
	/// </summary>
	GameObject aiSeekerPrefab;
	
	/// <summary>
	/// ai行为树
	/// </summary>
	BehaviorDesigner.Runtime.BehaviorTree bTree;

	public int[] cardIDArr = new int[6];
	
	void Awake()
	{
        defaultMgr = this;
        // The prefab must carry a Seeker component, because GetPath reads one from every spawned
        // copy.
        aiSeekerPrefab = Resources.Load<GameObject>("Game/AISeeker");
		bTree = transform.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
		// The tree asset is chosen by name from JalnoBexManager, so that manager must exist before
		// this Awake runs.
		Object ai = Resources.Load("AIManager/"+JalnoBexManager.defaultManager.behaviourTreeName);
		// Instantiate copies the loaded ExternalBehavior asset, so this tree changes only the copy
		// and never the shared resource.
		bTree.ExternalBehavior = (BehaviorDesigner.Runtime.ExternalBehavior)Instantiate(ai);
	}
	
	void OnDestroy()
	{
		// Clearing the static reference stops later code from reaching a destroyed manager through
		// defaultMgr.
		defaultMgr = null;
	}

    /// <summary>
    /// 寻路过程
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="s2"></param>
    /// <param name="callback"></param>
    public void GetPath(Element s1, Element s2, System.Action<System.Collections.Generic.List<Vector3>> callback)
    {
        // The seeker stays out of the pool until the path callback below despawns it.
        Transform aiSeekerGo = PathologicalGames.PoolManager.Pools["Bullet"].Spawn(aiSeekerPrefab.transform);
        Seeker aiSeeker = aiSeekerGo.transform.GetComponent<Seeker>();


        // StartPath is asynchronous, so GetPath returns before the callback runs and callers get
        // their points only through callback.
        aiSeeker.StartPath(Manager.getInstance().mapManager.getMapPos(s1.modelObject.transform.localPosition), Manager.getInstance().mapManager.getMapPos(s2.modelObject.transform.localPosition), delegate (Path p)
        {
            List<Vector3> vectorList = new List<Vector3>();
            for (int i = 0; i < p.path.Count; i++)
            {
                int x = ((GraphNode)p.path[i]).NodeIndex;
                // indexToTileSize gives the tile's row in x and its column in y, so the column
                // sets world X and the row sets world Y below.
                Vector2 tList = Manager.getInstance().mapManager.indexToTileSize(x);
                // Each point is the tile centre at z = -30. For example, with mapSize (20, 10),
                // tileSize 1, row 2 and column 3: X = -10 + 3 + 0.5 = -6.5 and Y = -10 + 2 + 0.5 =
                // -7.5.
                Vector3 vector3 = new Vector3(-Manager.getInstance().mapManager.mapSize.x / 2 + tList.y * Manager.getInstance().mapManager.tileSize + Manager.getInstance().mapManager.tileSize / 2, -Manager.getInstance().mapManager.mapSize.y + tList.x * Manager.getInstance().mapManager.tileSize + Manager.getInstance().mapManager.tileSize / 2, -30);

                vectorList.Add(vector3);

            }
            callback(vectorList);
            // The callback runs before the despawn, so the seeker is returned to the pool only
            // after the caller has its list.
            PathologicalGames.PoolManager.Pools["Bullet"].Despawn(aiSeekerGo.transform);


        });
    }
	
	/// <summary>
	/// 停止AI
	/// </summary>
	public void stopAI()
	{
		bTree.enabled = false;
	}
}
