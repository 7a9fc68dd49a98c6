/*
 * Logs and opens the name of any clicked link in this object's TextPic, listening only while
 * enabled.
 */
using UnityEngine;
public class testHref : MonoBehaviour
{
  public TextPic textPic;
  private void Awake()
  {
    textPic = GetComponent<TextPic>();
  }
  private void OnEnable()
  {
    textPic.onHrefClick.AddListener(OnHrefClick);
  }
  private void OnDisable()
  {
    textPic.onHrefClick.RemoveListener(OnHrefClick);
  }
  private void OnHrefClick(string hrefName)
  {
    Debug.Log("点击了 " + hrefName);
    Application.OpenURL(hrefName);
  }
}
