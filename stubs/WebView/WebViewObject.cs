// Stand-in for unity-webview's WebViewObject, a native web view laid over the game. Nothing is
// drawn here: each page it would load is noted on the console.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string message);

    public void Init(Callback callback, bool transparent, string userAgent) { }
    public void SetMargins(int left, int top, int right, int bottom) { }
    public void SetVisibility(bool visible) { }
    public void LoadURL(string url) => StandIn.Engine.Note("WebViewObject: loading " + url);
}
