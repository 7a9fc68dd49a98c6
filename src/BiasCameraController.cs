/*
 * Tunes the blur and downsampling of a highlighting renderer on the same object when one is
 * present, then sizes the orthographic camera from the screen's aspect ratio.
 */
using System.Collections.Generic;
using HighlightingSystem;
using UnityEngine;

public class BiasCameraController : MonoBehaviour
{
    private struct CameraInfo
    {
        public Vector3 position;
        public Vector3 rotation;
    };

    private Dictionary<float, CameraInfo> m_fixedCameraInfo = new Dictionary<float, CameraInfo>();
    
    void Awake()
    {
    }

    void Start()
    {
        
        HighlightingRenderer highlightRenderer = this.GetComponent<HighlightingRenderer>();
        if (highlightRenderer != null)
        {
            highlightRenderer.downsampleFactor = 2;
            highlightRenderer.blurMinSpread = 0.45f;
            highlightRenderer.blurSpread = 0.6f;
            highlightRenderer.blurIntensity = 0.5f;
        }

        Camera cameraComponent = this.GetComponent<Camera>();
        // Dividing by width over height keeps the visible width fixed: at 1920x1080 the aspect is
        // about 1.778, giving a size near 216.
        cameraComponent.orthographicSize = 383.99905f / ((float)Screen.width / (float)Screen.height);
    }
    
}
