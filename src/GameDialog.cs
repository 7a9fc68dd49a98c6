using UnityEngine;

/// <summary>
/// Hides its own object once it has been active for duration seconds, then resets the timer for the
/// next time it is shown.
/// </summary>
public class GameDialog : MonoBehaviour {


    public float duration = 3.0f; 
    float currentTime;
    public bool isShow;

    // Use this for initialization
    void Start () {
	

    }
	
	// Update is called once per frame
	void Update () {
        currentTime += Time.deltaTime;

        if (currentTime >= duration)
        {
            gameObject.SetActive(false);
            currentTime = 0;
        }
    }
}
