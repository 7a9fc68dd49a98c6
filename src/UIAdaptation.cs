/*
 * Picks the CanvasScaler match mode from the screen aspect, and exposes the canvas size and scale
 * factor through static properties backed by the last enabled instance.
 */
using UnityEngine;

public class UIAdaptation : MonoBehaviour 
{
    private static float standard_aspect = 1.775f;
    public static UIAdaptation defaultManager;

    private void Start()
    {
        float aspect = (float)Screen.width / Screen.height;
        UnityEngine.UI.CanvasScaler scaler = transform.GetComponent<UnityEngine.UI.CanvasScaler>();
        // Screens wider than 1.775 match height (1); others match width (0). For example,
        // 2340x1080 is about 2.17, so it matches height.
        scaler.matchWidthOrHeight = (aspect > standard_aspect) ? 1 : 0;
    }

    private void OnEnable()
    {
        defaultManager = this;
    }

    private void OnDisable()
    {
        defaultManager = null;
    }

    /// <summary>
    /// The static properties read defaultManager, which is null while no instance is enabled.
    /// </summary>
    public static float Width
    {
        get
        {
            return defaultManager.transform.GetComponent<RectTransform>().sizeDelta.x;
        }
    }

    public static float Height
    {
        get
        {
            return defaultManager.transform.GetComponent<RectTransform>().sizeDelta.y;
        }
    }

    public static float ScaleFactor
    {
        get
        {
            return defaultManager.transform.GetComponent<Canvas>().scaleFactor;
        }
    }
}
