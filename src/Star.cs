/*
 * One selectable star node on an exploration map. Init fills it from a StarData, and
 * setSelectEnable animates the node between its selected and resting looks. Clicking the border
 * passes the node's index to Galaxy.SetSelectStar. Clicking the attack button of an unfinished
 * star copies that star's AI, deck, map and id into JalnoBexManager and pushes the race-ready
 * window. Finished stars show a success badge in place of the attack button in both states. Init
 * must run before either click handler or setSelectEnable, because they read starData, index and
 * galaxyScript.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Star : MonoBehaviour {

    public StarData starData;
    private Text nameText;
    private Transform starObjTf;
    private Image starBorder;
    private GameObject starDes;
    private GameObject difficulty;
    private Text startInfo;
    /// <summary>
    /// The index Init received, sent back through SetSelectStar when the border is clicked.
    /// </summary>
    private int index;
    private Galaxy galaxyScript;
    private GameObject attack;
    private Image mapType;
    private Image startInfoLine, startInfoPoint;
    private Text textDifficulty;
    private Image attackImage;
    /// <summary>
    /// The child names are fixed. FindChild returns null for a missing child, and the access that
    /// follows then throws, so the prefab hierarchy must use these names.
    /// </summary>
    void Awake()
    {
        starBorder = transform.FindChild("Broder").GetComponent<Image>();
        starDes = transform.FindChild("start-des").gameObject;
        nameText = GameUtility.FindDeepChild<Text>(starDes, "Text-Name");
        difficulty = starDes.transform.FindChild("difficulty").gameObject;
        startInfo = GameUtility.FindDeepChild<Text>(gameObject, "start-info");        
        attack = transform.FindChild("attack").gameObject;
        attackImage = attack.transform.FindChild("Image").GetComponent<Image>();
        mapType = transform.FindChild("mapType").gameObject.GetComponent<Image>();
        startInfoLine = transform.FindChild("start-info-line").gameObject.GetComponent<Image>();
        startInfoPoint = transform.FindChild("start-info-point").gameObject.GetComponent<Image>();
        textDifficulty = starDes.transform.FindChild("Text-difficulty").gameObject.GetComponent<Text>();
    }

    public void Init(StarData sd,int index,Galaxy galaxyScript)
    {
        starData = sd;
        this.index = index;
        this.galaxyScript = galaxyScript;
        //name
        nameText.text = GamePlayData.GetInstance().GetExploreStarName(starData);
        startInfo.text = GamePlayData.GetInstance().GetExploreStarDes(starData);
        // The description stays hidden until selection; setSelectEnable(true) turns it on, but
        // only for unfinished stars.
        startInfo.enabled = false;
        attack.SetActive(false);
        //difficulty initial
        for (int i = 0; i < difficulty.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every old marker is removed. The old markers still exist until the frame
            // ends.
            Destroy(difficulty.transform.GetChild(i).gameObject);
        }

        // One unselected marker per difficulty point: difficulty 3 gives three markers, and 0 or
        // less gives none.
        for (int i = 0; i < starData.difficulty; i++)
        {
            GameObject go = GameObject.Instantiate(UIResourceManager.GetInstance().getExporeStarDiffcultyUnselect()) as GameObject;
            go.transform.SetParent(difficulty.transform,false);
        }

        // Assigning with = replaces any handler from an earlier Init, so calling Init again on the
        // same node does not add a second handler.
        EventTriggerListener.Get(starBorder.transform.gameObject).onClick = OnStarClick;
        EventTriggerListener.Get(attack.gameObject).onClick = OnAttackClick;
        

        //is complete
        if(starData.complete)
        {
            // A finished star turns the attack button into a 103 by 103 success badge at the
            // node's centre, scaled 1.5. It hides the name, the difficulty row and the difficulty
            // label, and moves the description up to y 25.
            attack.SetActive(true);
            attack.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            attack.transform.localPosition = new Vector3(0f, 0f, 0f);
            attack.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(103f, 103f);
            nameText.color = Color.green;
            difficulty.SetActive(false);
            nameText.enabled = false;
            textDifficulty.enabled = false;
            starBorder.sprite = UIResourceManager.GetInstance().getExporeStarBorderSuccess();
            starDes.transform.localPosition = new Vector3(0f, 25f, 0f);            
            attack.transform.FindChild("success").gameObject.SetActive(true);
            attack.transform.FindChild("attack-text").gameObject.SetActive(false);
            attack.GetComponent<Image>().sprite = UIResourceManager.GetInstance().getExploreStarAttackSuccess();
            attackImage.enabled = true;
        }
        else
        {
            // Unfinished stars get the resting look at once: a white-to-blue gradient name, the
            // unselected border and the description at y -25. Every part is tweened to scale 1
            // over 0.1 seconds, which undoes the 1.5 scale set by setSelectEnable(true).
            nameText.GetComponent<UiEffect.GradientColor>().colorTop = new Color(1, 1, 1);
            attack.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(150f, 60f);
            nameText.GetComponent<UiEffect.GradientColor>().colorBottom = new Color(0f, 0.58f, 0.92f);
            nameText.color = Color.white;
            nameText.GetComponent<UiEffect.GradientColor>().colorTop = new Color(1, 1, 1);
            nameText.GetComponent<UiEffect.GradientColor>().colorBottom = new Color(0f, 0.58f, 0.92f);
            starBorder.sprite = UIResourceManager.GetInstance().getExporeStarBorderUnSelect();
            starDes.transform.localPosition = new Vector3(0f, -25f, 0f);
            mapType.transform.DOScale(1f, 0.1f);
            starBorder.transform.DOScale(1f, 0.1f);
            starDes.transform.DOScale(1f, 0.1f);
            attack.transform.DOScale(1f, 0.1f);
            // Index 0 puts the parent first among its siblings, so this node draws beneath its
            // neighbours.
            transform.parent.SetSiblingIndex(0);
            attack.transform.FindChild("success").gameObject.SetActive(false);
            attack.transform.FindChild("attack-text").gameObject.SetActive(true);
            difficulty.SetActive(true);
            nameText.enabled = true;
            textDifficulty.enabled = true;
            attackImage.enabled = false;
            attack.GetComponent<Image>().sprite = UIResourceManager.GetInstance().getExploreStarAttack();
            attack.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(150f, 60f);
            attack.transform.GetComponent<RectTransform>().localPosition = new Vector3(-2f, -61.5f, 0f);
               
        }
        // The info line and point are hidden in both branches; only selecting an unfinished star
        // turns the line back on.
        startInfoLine.enabled = false;
        startInfoPoint.enabled = false;
        mapType.sprite = UIResourceManager.GetInstance().GetMapTypeSprite(starData.mapType);
    }
    public void OnStarClick(GameObject go, int pos)
    {
        // pos is ignored; the click only reports index, and SetSelectStar handles the selection.
        galaxyScript.SetSelectStar(index);
    }
    public void OnAttackClick(GameObject go, int pos)
    {
        // Finished stars ignore the attack click, so a completed star cannot be started again from
        // here.
        if(!starData.complete)
            OnStartClick();
    }
    private void OnStartClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        Debug.Log("OnStarClick: " + starData.id + "||" + starData.complete + "||" + starData.aicardlv);

        // Mode, type, star data and every AI setting are written before RaceReady is pushed, so
        // they are set by the time that window opens. isStartExploreGame is reset to false.
        GamePlayData.GetInstance().SetSelecGameMode(GameMode.Explore);
        GamePlayData.GetInstance().SetSelectGameType(GameType.GuideExplore);  //set explore game type
        //selected star data
        GamePlayData.GetInstance().setCurrentStarData(starData);
        JalnoBexManager.defaultManager.exploreAItree = starData.aitree;
        JalnoBexManager.defaultManager.exploreAIDeck = starData.aideck;
        JalnoBexManager.defaultManager.exploreAICardLv = starData.aicardlv;
        JalnoBexManager.defaultManager.exploreAIMap = starData.map;
        JalnoBexManager.defaultManager.exploreName = GamePlayData.GetInstance().GetExploreStarName(starData);
        JalnoBexManager.defaultManager.explorAIrace = starData.airace;
        JalnoBexManager.defaultManager.explorStarID = starData.id;
        JalnoBexManager.defaultManager.isStartExploreGame = false;
        UIMainController.GetInstance().Push(UIType.RaceReady);
    }
    private void TextAutoSize()
    {
        // Fits the name's font size to its display width. Each character in the 一 to 龥 range
        // counts 2, and any other character counts 1. The size falls linearly from 40 at width 4
        // to 20 at width 15, with k = -20/11 and b about 47.27. A three-character CJK name has
        // width 6, giving 36.36, which is truncated to 36.
        string content = nameText.text;
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("[一-龥]");
        int stringLength = 0;
        for (int i = 0; i < content.Length; i++)
        {
            if (reg.IsMatch(content[i].ToString()))
            {
                stringLength = stringLength + 2;
            }
            else
            {
                stringLength++;
            }
        }
        // max (20) is the size reached at maxLength and min (40) the size at minLength.
        int max = 20;
        int min = 40;
        int minLength = 4; //lenth min
        int maxLength = 15; //lenth max
        float k = (max - min) * 1.0f / ((maxLength - minLength) * 1.0f);
        float b = min - k * minLength;
        int fontsize = (int)(k * stringLength + b);
        // The clamp range is 20 to 41, so names of width 3 or less get 41 and names of width 15 or
        // more get 20.
        fontsize = Mathf.Clamp(fontsize, max, min + 1);
        nameText.fontSize = fontsize;
    }

    public void setSelectEnable( bool enable)
    {
        // Finished stars get the success badge in both states, so only unfinished stars change
        // size, colour and position here.
        if(enable)
        {
            
            if (starData.complete)
            {
                attack.transform.FindChild("success").gameObject.SetActive(true);
                attack.transform.FindChild("attack-text").gameObject.SetActive(false);
                starBorder.sprite = UIResourceManager.GetInstance().getExporeStarBorderSuccess();
                attack.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(103f, 103f);
                attackImage.enabled = true;
                transform.parent.SetSiblingIndex(0);
            }
            else
            {
                // Selected unfinished star: yellow-orange name, selected border and difficulty
                // sprites, the attack button shown, the description slid up to y 25, and every
                // part scaled to 1.5 over 0.3 seconds.
                starBorder.sprite = UIResourceManager.GetInstance().getExporeStarBorderSelect();
                nameText.color = Color.yellow;
                nameText.GetComponent<UiEffect.GradientColor>().colorTop = new Color(1f, 0.43f, 0f);
                nameText.GetComponent<UiEffect.GradientColor>().colorBottom = new Color(1f, 0.97f, 0);
                startInfo.color = Color.white;
                startInfoLine.enabled = true;
                for (int i = 0; i < difficulty.transform.childCount; i++)
                {
                    // Only the sprite is copied from the Image of the object
                    // getExporeStarDiffcultyselect returns; the marker objects already in the row
                    // are kept.
                    difficulty.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = UIResourceManager.GetInstance().getExporeStarDiffcultyselect().GetComponent<Image>().sprite;
                }
                attack.SetActive(true);
                starDes.transform.DOLocalMoveY(25f, 0.3f);


                mapType.transform.DOScale(1.5f, 0.3f);
                starBorder.transform.DOScale(1.5f, 0.3f);
                starDes.transform.DOScale(1.5f, 0.3f);
                attack.transform.DOScale(1.5f, 0.3f);
                attack.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(150f, 60f);

                // Placing the parent last among its siblings makes the selected node
                // render above its neighbours.
                transform.parent.SetAsLastSibling();
                attackImage.enabled = false;
                startInfo.enabled = true;
            }
        }
        else
        {
            if (starData.complete)
            {
                attack.transform.FindChild("success").gameObject.SetActive(true);
                attack.transform.FindChild("attack-text").gameObject.SetActive(false);
                starBorder.sprite = UIResourceManager.GetInstance().getExporeStarBorderSuccess();
                attack.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(103f, 103f);
                transform.parent.SetSiblingIndex(0);
                attackImage.enabled = true;
            }
            else
            {
                // Resting unfinished star: reverses the selected look by hiding the attack button
                // and info graphics, sliding the description back to y -25, scaling every part to
                // 1 over 0.3 seconds and moving the node to sibling index 0.
                attack.SetActive(false);
                startInfoLine.enabled = false;
                startInfoPoint.enabled = false;
                for (int i = 0; i < difficulty.transform.childCount; i++)
                {
                    difficulty.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = UIResourceManager.GetInstance().getExporeStarDiffcultyUnselect().GetComponent<Image>().sprite;
                }
                nameText.color = Color.white;
                nameText.GetComponent<UiEffect.GradientColor>().colorTop = new Color(1f, 1f ,1f);
                nameText.GetComponent<UiEffect.GradientColor>().colorBottom = new Color(0f, 0.58f, 0.92f);
                startInfo.color = Color.blue;
                starBorder.sprite = UIResourceManager.GetInstance().getExporeStarBorderUnSelect();
                starDes.transform.DOLocalMoveY(-25f, 0.3f);

                mapType.transform.DOScale(1f, 0.3f);
                starBorder.transform.DOScale(1f, 0.3f);
                starDes.transform.DOScale(1f, 0.3f);
                attack.transform.DOScale(1f, 0.3f);
                transform.parent.SetSiblingIndex(0);
                attack.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(150f, 60f);

                // The attack button goes back to the same size and position Init gives unfinished
                // stars.
                attack.transform.GetComponent<RectTransform>().localPosition = new Vector3(-2f, -61.5f, 0f);
                attackImage.enabled = false;
            }
            // The description is hidden on every deselect, whether the star is finished or not.
            startInfo.enabled = false;
        }
        
    }
}
