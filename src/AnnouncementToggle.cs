/*
 * Drives one selectable announcement entry. Init splits the configured content on '@' and shows
 * the first part as the label. The listener registered in Awake recolours the label, toggles the
 * selection marker and, when the entry turns on, sends its detail text to the shared Announcement
 * panel. Init must run before the toggle first turns on, because the handler reads the split
 * content and the label it sets.
 */
using UnityEngine;
using UnityEngine.UI;


public class AnnouncementToggle : MonoBehaviour
{
    public Toggle toggle;
    private UnityEngine.UI.Text conText;
    private AnnouncementData data;
    private string[] stringContent;
    private bool isToggleOn = false;
    private int index = 0;
    void Awake()
    {        
        toggle = GetComponent<Toggle>();       

        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    

    public  void OnValueChanged(bool isOn)
    {        

        if (isOn)
        {
            // An on-notification while the entry is already selected returns early, so the panel
            // is not reloaded.
            if(isToggleOn == true)
            {
                return;
            }         
            // Content split on '@' gives text, title and content; with fewer parts there is no
            // link and the content panel is left unchanged.
            if (stringContent.Length > 2)//判断是否有超连接
            {
                Announcement.instacne.ChangeContentText(stringContent[2], stringContent[1]);
            }            

            transform.FindChild("SelectImage").GetChild(0).gameObject.SetActive(true);

            conText.color = new Color(1f, 1f, 1f, 1f);
        }
        else if(!isOn)
        {
            conText.color = new Color(26f/255,171/255f,230/255f, 1f);

            transform.FindChild("SelectImage").GetChild(0).gameObject.SetActive(false);
        }        

        isToggleOn = isOn;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="index"></param>
    public void Init(AnnouncementData data, int index)
    {
        this.data = data;
        this.index = index;
        toggle = GetComponent<Toggle>();

        conText = GameUtility.FindDeepChild<Text>(this.gameObject, "Content");
        // Example: "News@Title@Body" shows the label "News". Selecting it passes "Body" and then
        // "Title" to ChangeContentText.
        stringContent = data.content.Split('@');//根据配置文件的@解析文字和网址
        conText.text = stringContent[0];
    }
   
    void Update()
    {
     
    }
}
