/*
 * Gives each window component type T a lazily created singleton. Instance first makes sure a
 * persistent "(root) WindowHandlerRoot" object exists. It then returns the cached instance, or
 * else an existing T found in the scene, or else a new GameObject carrying T placed under that
 * root. OnDestroy and DestroyWindowHandler destroy the instance's GameObject and clear the cache,
 * all under the same static lock.
 */
using UnityEngine;
using DG.Tweening;
public class WindowBase<T> : MonoBehaviourBase where T : MonoBehaviour
{
    /// <summary>
    /// Static fields belong to each closed generic type, so every T has its own cached instance,
    /// lock and root reference.
    /// </summary>
    static T m_instance;
    static object m_lock = new object();
    static GameObject m_winHandlerRoot = null;

	public static T Instance
	{
		get
		{
	
			lock (m_lock)
			{
                // The root is looked up by name on every access, not only when the instance is
                // first created; DontDestroyOnLoad keeps a newly made root across scene loads.
                m_winHandlerRoot = GameObject.Find("(root) WindowHandlerRoot");
                if(m_winHandlerRoot == null)
                {
                    m_winHandlerRoot = new GameObject();
                    m_winHandlerRoot.name = "(root) WindowHandlerRoot";
                    DontDestroyOnLoad(m_winHandlerRoot);
                }

                if (m_instance == null)
                {
                    m_instance = (T)FindObjectOfType(typeof(T));
                    //若找不到实例，则创建一个空物体添加实例
                    if (m_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        m_instance = singleton.AddComponent<T>();
                        singleton.name = typeof(T).ToString();
                        singleton.transform.parent = m_winHandlerRoot.transform;
                        
                    }
                }
                
                return m_instance;
			}
		}
	}
    
    /// <summary>
    /// Clearing the cache here means the next Instance access searches for T again or creates it.
    /// </summary>
    public void OnDestroy()
    {
        lock (m_lock)
        {
            if(m_instance != null)
            {
                Destroy(m_instance.gameObject);
                m_instance = null;
            }
        }
    }

    public static void DestroyWindowHandler()
    {
        lock (m_lock)
        {
            if (m_instance != null)
            {
                Destroy(m_instance.gameObject);
                m_instance = null;
            }
        }
		
    }
}
