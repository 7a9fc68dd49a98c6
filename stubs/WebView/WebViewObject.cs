// Stand-in for unity-webview's WebViewObject, a native web view laid over the game. Nothing is
// drawn here: each page it loads is fetched (through the standard proxy setting, as the device's
// web view would go) and noted on the console, and the screen dump shows the page's title while
// the view is visible.
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string message);

    static readonly HttpClient s_Client = new HttpClient();
    bool m_Visible;
    string m_Page;

    public void Init(Callback callback, bool transparent, string userAgent) { }
    public void SetMargins(int left, int top, int right, int bottom) { }
    public void SetVisibility(bool visible) => m_Visible = visible;

    public async void LoadURL(string url)
    {
        StandIn.Engine.Note("WebViewObject: loading " + url);
        string page;
        try
        {
            using HttpResponseMessage r = await s_Client.GetAsync(url);
            string html = await r.Content.ReadAsStringAsync();
            Match title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline);
            page = (int)r.StatusCode + " " + (title.Success ? title.Groups[1].Value : "");
        }
        catch (System.Exception e)
        {
            page = "error: " + e.Message;
        }
        StandIn.Engine.Post(() => { m_Page = page; StandIn.Engine.Note("WebViewObject: " + url + " " + page); });
    }

    internal protected override string DumpInfo() => m_Visible && m_Page != null ? "[web: " + m_Page + "]" : null;
}
