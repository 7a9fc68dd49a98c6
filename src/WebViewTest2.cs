/*
 * Shows a web view over this object's rect, loading the quiz page each time the object is enabled
 * and hiding it when disabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class WebViewTest2 : MonoBehaviour
{
  private WebViewObject webView;

  private void Awake()
  {
    webView = transform.GetComponent<WebViewObject>();
    var rt = transform.GetComponent<RectTransform>();
    float scale = UIAdaptation.ScaleFactor;
    webView.Init(null, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53");
    // Offsets become pixel margins; offsetMax is negated so an inset is positive, e.g. offsetMax.y
    // of -100 at scale 2 gives a top margin of 200.
    webView.SetMargins((int)(rt.offsetMin.x * scale), (int)(-rt.offsetMax.y * scale),
                        (int)(-rt.offsetMax.x * scale), (int)(rt.offsetMin.y * scale));
  }


  private void OnEnable()
  {
    webView.LoadURL(BrareRa.Utils.GenFullUrl("/player/quiz/"));
    webView.SetVisibility(true);
  }

  private void OnDisable()
  {
    webView.SetVisibility(false);
  }
}
