using UnityEngine;

/// <summary>
/// Base for managers that keeps one instance of T, found in the scene or created under a shared
/// persistent root.
/// </summary>
public class ManagerBase<T> : MonoBehaviourBase where T : MonoBehaviour
{
    private static T m_instance = null;
    private static object m_lock = new object();
    private static GameObject m_managerRoot = null;
    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            //消除发生与主程序退出的时候的报错检测  需要对这个静态变量初始化。
            if (applicationIsQuitting)
                return null;


            lock (m_lock)
            {
                // Looked up by name on every access, and recreated with DontDestroyOnLoad when
                // missing.
                m_managerRoot = GameObject.Find("(root) ManagerRoot");

                if (m_managerRoot == null)
                {
                    m_managerRoot = new GameObject();
                    m_managerRoot.name = "(root) ManagerRoot";
                    DontDestroyOnLoad(m_managerRoot);
                }

                if (m_instance == null)
                {
                    // An existing scene instance is adopted as is; it is neither moved under the
                    // root nor marked persistent.
                    m_instance = (T)FindObjectOfType(typeof(T));
                }

                // 如果为空，重新创建Singleton.
                if (m_instance == null)
                {
                    GameObject singleton = new GameObject();
                    m_instance = singleton.AddComponent<T>();
                    singleton.name = typeof(T).ToString();
                    DontDestroyOnLoad(singleton);

                    singleton.transform.parent = m_managerRoot.transform;
                }

                return m_instance;
            }
        }
    }

    /// <summary>  
    /// When Unity quits, it destroys objects in a random order.  
    /// In principle, a Singleton is only destroyed when application quits.  
    /// If any script calls Instance after it have been destroyed,   
    ///   it will create a buggy ghost object that will stay on the Editor scene  
    ///   even after stopping playing the Application. Really bad!  
    /// So, this was made to be sure we're not creating that buggy ghost object.  
    /// </summary> 

    private static bool ClearMode = false;


    public void OnDestroy()
    {
        // A destroy from DestorySingleton is not treated as quitting; ClearMode is reset so the
        // next destroy counts again.
        if (!ClearMode) {

            applicationIsQuitting = true;
        }
        ClearMode = false;
    }
    /// <summary>
    /// Destroys the current instance so a later Instance access builds a new one.
    /// </summary>
    public static void DestorySingleton()
    {
        lock (m_lock)
        {
            if(m_instance != null)
            {
                ClearMode = true;
                Destroy(m_instance.gameObject);
                m_instance = null;
            }
        }
    }
}
