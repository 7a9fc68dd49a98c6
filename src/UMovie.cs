using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Plays a sequence of sprites on the Image of this object, one frame every 1/fps seconds.
/// </summary>
[RequireComponent(typeof(Image))]
public class UMovie : MonoBehaviour {

    public Sprite[] sprites;
    public float fps = 12f;
    public bool loop = false;

    private Image image;

    void Awake(){
        image = GetComponent<Image> ();
    }

    public void StartPlay(){
        StopAllCoroutines ();
        StartCoroutine (Play ());
    }

    IEnumerator Play(){
        if (sprites == null || sprites.Length == 0)
            yield break;
        do {
            for (int i = 0; i < sprites.Length; i++) {
                image.sprite = sprites [i];
                yield return new WaitForSeconds (1f / fps);
            }
        } while (loop);
    }
}
