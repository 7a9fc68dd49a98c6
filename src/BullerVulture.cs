/*
 * Moves a projectile's parent object toward pos while shoot is set, and switches its animation to
 * boom once it is within 10 units. onAnimaDestory then deactivates the parent instead of
 * destroying it.
 */
using UnityEngine;

public class BullerVulture : MonoBehaviour {

    [HideInInspector]
    //子弹目标点
    public Vector3 pos;

    public bool shoot;

    public float speed;

    private Animator anim;
    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();
    }
    
    // Update is called once per frame
    void Update () {
        if (Mathf.Abs(Vector3.Distance(transform.parent.position, pos)) < 10f)
        {
            anim.SetBool("boom", true);
        }
        if (shoot)
        {
            transform.parent.position += (pos - transform.parent.position).normalized * Time.deltaTime * speed*200;
        }

    }

    public void onAnimaDestory(){
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
