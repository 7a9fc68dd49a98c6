/*
 * Extends UI Text with clickable links written as <url=name>label</url>. When the mesh is built
 * the tags are stripped, and each label's characters are recorded as vertex indices. After the
 * base class lays out the plain text, those vertices are grouped into one rectangle per line. A
 * click is converted into the text's local space and tested against the rectangles, raising
 * onHrefClick with the link name.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Text;

public class TextPic : Text, IPointerClickHandler
{
  [SerializeField]
  private HrefClickEvent m_OnHrefClick = new HrefClickEvent();

  private static readonly StringBuilder s_TextBuilder = new StringBuilder();
  /// <summary>
  /// Link names cannot contain '&gt;', whitespace or line breaks; labels are matched lazily and,
  /// with Singleline, may span lines.
  /// </summary>
  private static readonly Regex s_HrefRegex = new Regex(@"<url=([^>\n\s]+)>(.*?)(</url>)", RegexOptions.Singleline);

  protected override void OnPopulateMesh(VertexHelper toFill)
  {
    // m_Text holds the stripped text only while the base class builds the mesh and is then
    // restored, so the serialized text keeps its tags; GetOutputText reads the original before the
    // swap.
    var orignText = m_Text;
    m_Text = GetOutputText();
    base.OnPopulateMesh(toFill);
    m_Text = orignText;

    UIVertex vert;

    vert = new UIVertex();
    foreach (var hrefInfo in m_HrefInfos)
    {
      hrefInfo.boxes.Clear();
      // A link whose first vertex was not generated gets no boxes and cannot be clicked.
      if (hrefInfo.startIndex >= toFill.currentVertCount)
      {
        continue;
      }

      toFill.PopulateUIVertex(ref vert, hrefInfo.startIndex);

      var pos = vert.position;
      var bounds = new Bounds(pos, Vector3.zero);
      for (int i = hrefInfo.startIndex, m = hrefInfo.endIndex; i < m; i++)
      {
        if (i >= toFill.currentVertCount)
        {
          break;
        }

        toFill.PopulateUIVertex(ref vert, i);
        pos = vert.position;
        // A vertex left of the current box means the label wrapped to a new line, so that box is
        // stored and a new one begins.
        if (pos.x < bounds.min.x)
        {
          hrefInfo.boxes.Add(new Rect(bounds.min, bounds.size));
          bounds = new Bounds(pos, Vector3.zero);
        }
        else
        {
          bounds.Encapsulate(pos);
        }
      }

      hrefInfo.boxes.Add(new Rect(bounds.min, bounds.size));
    }
  }

  /// <summary>
  /// Button's event to trigger when the href is clicked.
  /// </summary>
  public HrefClickEvent onHrefClick
  {
    get { return m_OnHrefClick; }
    set { m_OnHrefClick = value; }
  }

  protected string GetOutputText()
  {
    s_TextBuilder.Length = 0;
    m_HrefInfos.Clear();
    int indexText = 0;
    foreach (Match match in s_HrefRegex.Matches(text))
    {
      s_TextBuilder.Append(text.Substring(indexText, match.Index - indexText));
      var group = match.Groups[1];
      // Four vertices per character: after "ab", a label "cd" gets startIndex 8 and endIndex
      // (2+2-1)*4+3 = 15, and OnPopulateMesh scans vertices 8 to 14.
      var hrefInfo = new HrefInfo
      {
        startIndex = s_TextBuilder.Length * 4,
        endIndex = (s_TextBuilder.Length + match.Groups[2].Length - 1) * 4 + 3,
        name = group.Value
      };

      m_HrefInfos.Add(hrefInfo);
      s_TextBuilder.Append(match.Groups[2].Value);
      indexText = match.Index + match.Length;
    }
    s_TextBuilder.Append(text.Substring(indexText, text.Length - indexText));
    return s_TextBuilder.ToString();
  }

  /// <summary>
  /// HrefClickEvent event.
  /// </summary>
  [System.Serializable]
  public class HrefClickEvent : UnityEvent<string> { }

  private readonly List<HrefInfo> m_HrefInfos = new List<HrefInfo>();

  public void OnPointerClick(PointerEventData eventData)
  {
    Vector2 lp;
    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out lp);

    foreach (var hrefInfo in m_HrefInfos)
    {
      var boxes = hrefInfo.boxes;
      for (var i = 0; i < boxes.Count; ++i)
      {
        if (boxes[i].Contains(lp))
        {
          m_OnHrefClick.Invoke(hrefInfo.name);
          return;
        }
      }
    }
  }

  private class HrefInfo
  {
    public int startIndex;
    public int endIndex;
    public string name;
    public readonly List<Rect> boxes = new List<Rect>();
  }
}
