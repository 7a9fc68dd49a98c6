using UnityEngine;

public class StabScript : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Hides the object instead of destroying it, so it can be shown again.
    /// </summary>
    public void OnStabDestory()
    {
        gameObject.SetActive(false);
    }
}
