/*
 * Attaches a pooled health bar to an element and positions it relative to the element's model.
 * setBloodElement must run before init, which reads the element to color the bar by team, size it
 * by bloodLength, hide the shield and buff icons and measure the sprite's depth. Once an element
 * is set, Update shows the bar each frame at the model's position pushed along z by half that
 * depth plus 2.5, and destoryBlood returns it to the Bullet pool.
 */
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;


public class SoldierBlood : MonoBehaviour
{
    private Element element;
    public GameObject blood;

    public Text lvText;
    private string lvString;

    private float elementZRadius;
    // Use this for initialization
    void Start()
    {

    }

    public void init()
    {



        // The bar is taken from the Bullet pool and hidden until Update runs with an element; it
        // is then parented to the soldier canvas with worldPositionStays false, keeping its local
        // values.
        blood = PoolManager.Pools["Bullet"].Spawn(GameSceneResourScript.bloodPrefab.transform).gameObject;
        blood.SetActive(false);
        PoolManager.Pools["Bullet"].dontReparent = true;

        blood.transform.SetParent(Manager.getInstance().uiManager.soldierCanvas.transform, false);
		element.elementScript.bloodImage = (Image)blood.transform.FindChild("blood").GetComponent<Image>();
		element.elementScript.shieldImage = (Image)blood.transform.FindChild("Shield").GetComponent<Image>();

		if (element.elementScript.bloodImage != null)
		{
			element.elementScript.bloodImage.fillAmount = 1;

			// Player1 gets a blue tone, Player2 red and both AI teams the same purple tone; any
			// other team keeps the image's existing color.
			if (element.teamType == TeamType.Player1)
			{
				element.elementScript.bloodImage.color = new Color(0.015f, 0.35f, 1);
			}
			else if (element.teamType == TeamType.Player2)
			{
				element.elementScript.bloodImage.color = Color.red;
			}
            else if (element.teamType == TeamType.AI1)
            {
                element.elementScript.bloodImage.color = new Color(0.61f, 0, 1);
            }
            else if (element.teamType == TeamType.AI2)
            {
                element.elementScript.bloodImage.color = new Color(0.61f, 0, 1);
            }
			element.elementScript.bloodImage.GetComponent<RectTransform>().sizeDelta = new Vector2(element.bloodLength, 1.5f);

		}
		if (element.elementScript.shieldImage != null)
		{
			element.elementScript.shieldImage.fillAmount = 1;
			element.elementScript.shieldImage.enabled = false;
			element.elementScript.shieldImage.GetComponent<RectTransform>().sizeDelta = new Vector2(element.bloodLength, 1.5f);

		}
        // Half the sprite's z size is cached once here and added with 2.5 to the model's z in
        // Update.
        elementZRadius = element.modelObject.transform.FindChild("Sprite").gameObject.GetComponent<Renderer>().bounds.size.z / 2;


        for (int i = 0; i < blood.transform.FindChild("Buff").childCount; i++)
        {
            blood.transform.FindChild("Buff").GetChild(i).GetComponent<Image>().enabled = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (element != null)
        {
            blood.SetActive(true);
            blood.transform.position = new Vector3(element.modelObject.transform.position.x, element.modelObject.transform.position.y, element.modelObject.transform.position.z + elementZRadius + 2.5f);
        }

    }

    public void setBloodElement(Element element)
    {
        this.element = element;
    }

    /// <summary>
    /// The level is shown only outside Defence mode; the text is saved in lvString so setThreaten
    /// can append to it, which means setSoldierLv must run first for the level to appear.
    /// </summary>
    public void setSoldierLv(int lv)
    {
        if (GamePlayData.GetInstance().GetSelectGameType() != GameType.Defence)
        {
            lvText = (Text)blood.transform.FindChild("blood/lvText").GetComponent<Text>();
            lvText.enabled = true;
            lvText.text = lv + "级";
            lvString = lvText.text;
        }
    }

    /// <summary>
    /// Appends the threaten value to the saved level text, so level text 3级 and threaten 5 give
    /// 3级5.
    /// </summary>
    public void setThreaten(int threaten)
    {
        if (GamePlayData.GetInstance().GetSelectGameType() != GameType.Defence)
        {
            lvText = (Text)blood.transform.FindChild("blood/lvText").GetComponent<Text>();
            lvText.enabled = true;
            lvText.text = lvString + threaten;
        }
    }

    public void destoryBlood()
    {
        PoolManager.Pools["Bullet"].Despawn(blood.transform);
    }
}
