/*
 * Draws a full circle around touchPos as a fan of thin triangles: one 10-degree wedge mesh of
 * radius 30 is built, then copied, each copy turned a further 10 degrees about z and parented
 * under this object.
 */
using UnityEngine;

public class MagicCardUseArea : MonoBehaviour
{
    private Mesh mesh;
    private GameObject triangles;
    public Vector3 touchPos;
    // Use this for initialization
    void Start ()
    {
        triangles =new GameObject();
        triangles.AddComponent<MeshFilter>();
        triangles.AddComponent<MeshRenderer>();
        mesh = triangles.GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        Vector3[] vertices = new Vector3[3];
        Vector2[] uvs = new Vector2[3];
        vertices[0] = new Vector3(0, 0, 0);
        vertices[1] = new Vector3(-30, 0, 0);
        vertices[2] = new Vector3(-30 * Mathf.Cos(10 * Mathf.Deg2Rad), -30 * Mathf.Sin(10 * Mathf.Deg2Rad), 0);
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = new int[] { 0, 1, 2 };
        // 36 copies of 10 degrees close the circle; touchPos is read only here, so it must be set
        // before Start runs.
        for (int i = 0; i < 360/10; i++)
        {
            GameObject tri = Instantiate(triangles, touchPos, Quaternion.identity) as GameObject;
            tri.transform.RotateAround(touchPos, new Vector3(0, 0, 1), i*10);
            tri.transform.SetParent(gameObject.transform,false);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

}
