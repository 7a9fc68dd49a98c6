using UnityEngine;
using UnityEditor;

public class MapEditor : MonoBehaviour
{
    public Vector2 size = new Vector2(1,1);

    GameObject mapGo;

    // Use this for initialization
    void Start () {
	
    }
	
    // Update is called once per frame
    void Update () {
	
    }

    public void changeMapSize()
    {
        // Find returns null when SceneRoot/Map is absent, and the call then throws.
        mapGo = GameObject.Find("SceneRoot/Map").gameObject;

        // size.y scales both the y and z axes.
        mapGo.transform.localScale = new Vector3(size.x, size.y,size.y);
    }
}
