/*
 * Shows a persistent tutorial pointer by lending a hand marker, a caption bubble, a ripple effect
 * and a scene frame to whatever object a tutorial step targets, and animating them with DOTween.
 * CreateGuidePanel is the entry point: it builds or reuses a transparent click-blocking panel,
 * records the target's parent, picks hand size and offset from the target's name, and then
 * attaches either the SpriteRenderer marker to a 3D target or the UI hand with an optional caption
 * and tap animation. The tap loop is split between DOTween callbacks and the timers in Update:
 * move forward, pause with a swapped sprite and ripples, move back, wait, repeat. ClearBackTips
 * returns the borrowed pieces to this object and restores the target's hierarchy.
 * GameScenesDoAnimation and ClearnAnimation run a separate battle-start hand loop, and static
 * flags set from outside change sprites, positions and which parents are restored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class NoviceGuide : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so the most recent Awake wins; the object also survives scene loads.
    /// </summary>
    public static NoviceGuide instance;
    // 手的偏移量
    private Vector3 offSet;
    private Image imageUITips;//新手引导，手    --UI图片类型
    private SpriteRenderer spriteRenderTips;//新手引导，手    --3DUI类型
    private GameObject tipsParent;
    private float speed;
    /// <summary>
    /// Counts only while littleAddTimer is set, timing the 0.2 s pause at the end of each forward
    /// tap move.
    /// </summary>
    private float timer;
    /// <summary>
    /// Overwritten in Awake: index 0 becomes the UI hand's sprite and index 1 the SpriteRenderer's
    /// sprite, so anything assigned in the inspector is replaced.
    /// </summary>
    public Sprite[] tipsSprites;
    private bool whichSprite;
    public GameObject noviceGuidePanel;//panel
    public static bool isCreate;            // 是否被创建出来
    public static bool isAnoClose;           //是否直接关闭
    /// <summary>
    /// Read by CreateGuideUITips and TipsStringReturn; ClearnAnimation(false) clears it.
    /// </summary>
    public static bool isInTheGameScene;     //是否为游戏场景
    /// <summary>
    /// With guide id 1 or 4, CreateGuidePanel moves oldParent under the panel; ClearBackTips undoes
    /// that for ids 2 or 5 and clears the flag.
    /// </summary>
    public static bool isInTheShop;          //是否为商店场景
    /// <summary>
    /// Set by ClearnAnimation; when true the battle loop skips one rewind of the move and then
    /// flips it back to false.
    /// </summary>
    private bool isFirst = false;
    /// <summary>
    /// Parent the target returns to in ClearBackTips; oldParent_parent is captured at the same time
    /// so the shop case can reattach oldParent itself.
    /// </summary>
    private Transform oldParent;
    private Transform oldParent_parent;
    public GameObject targetObj;             // 所要引导的玩家目标
    /// <summary>
    /// When non-null, the SpriteRenderer marker is used and this object becomes its parent instead
    /// of the target.
    /// </summary>
    private GameObject for3D;                 //如果目标是3D模型
    /// <summary>
    /// Both filled by MakeSureSizeAndPosition before the UI hand is placed.
    /// </summary>
    private Vector2 sizeOfHand;
    private Vector3 positionOfHand;
    public static int stepTipsId = 7;
    public RawImage guidePanelImage; //根据点击区域改变透明度
    private Image sceneFrameImage;   //敌人位置框
    /// <summary>
    /// The first three belong to the battle loop and dolocalMove to the tap loop; all are built
    /// with SetAutoKill(false), so they can be rewound and replayed until Kill is called.
    /// </summary>
    private Tweener domove;
    private Tweener doscaleToZero;
    private Tweener dorotate;
    private Tweener dolocalMove;
    /// <summary>
    /// Only TipsStringReturn assigns this, so the tap animation's end point comes from the most
    /// recent caption lookup.
    /// </summary>
    private Vector3 animationEndPosition;
    private Image tipsImage;       //tipsImage
    private Text tipsText;
    private ParticleSystem fingerRipples;//点击的波特效
    private Camera frontCamera;    // 前置相机
    /// <summary>
    /// isAddTimer times the backward move, littleAddTimer the pause; doMoveTime is both the tween
    /// length and the wait before replaying.
    /// </summary>
    private bool isAddTimer = false;
    private bool littleAddTimer = false;
    private float doMoveTime = 1.2f;
    private float addTimer = 0f;

    void Awake()
    {
        instance = this;
        // Children are fetched by index: 0 must hold the UI hand Image, 1 the SpriteRenderer and 2
        // the scene frame, with tipsImage under the hand and tipsText under tipsImage.
        imageUITips = transform.GetChild(0).gameObject.GetComponent<Image>();
        spriteRenderTips = transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>();
        sceneFrameImage = transform.GetChild(2).gameObject.GetComponent<Image>();
        tipsImage = imageUITips.transform.Find("tipsImage").GetComponent<Image>();
        tipsText = tipsImage.transform.Find("tipsText").GetComponent<Text>();
        frontCamera = transform.Find("CameraFront").GetComponent<Camera>();
        fingerRipples = transform.FindChild("fingerRipples").GetComponent<ParticleSystem>();
        // Keeps the singleton and all its borrowed child objects across scene changes.
        DontDestroyOnLoad(gameObject);
        isCreate = true;
        tipsSprites = new Sprite[2];
        tipsSprites[0] = imageUITips.sprite;
        tipsSprites[1] = spriteRenderTips.sprite;
        speed = 1.3f;
        spriteRenderTips.sprite = tipsSprites[1];
        sceneFrameImage.gameObject.SetActive(false);
    }



    /// <summary>
    /// 选择3D或者UI类型，建立手型标记
    /// </summary>
    /// <param name="go">目标物体</param>
    private void Distinguish2DOr3DUI(GameObject go, bool isNeedTipsImage = false, bool isNeedTipImageAnimation = false)
    {
        // 3D模型意味着tipsParent等于引导手指的父物体
        if (for3D != null)
        {
            // On this path the go argument is ignored; the 3D object itself becomes the marker's
            // parent.
            CreateGuideUnUITips(for3D);
        }
        else
        {
            CreateGuideUITips(go, isNeedTipsImage, isNeedTipImageAnimation);
        }
    }

    /// <summary>
    /// 创建3D提示标记
    /// </summary>
    /// <param name="go">提示标记父物体</param>
    private void CreateGuideUnUITips(GameObject go)
    {
        // Mode 1 returns the UI hand, caption and ripples to this object and hides them before the
        // sprite marker is reused.
        ClearBackTips(1);
        tipsParent = go;
        // ----产生异常时，返回避免崩溃
        if (tipsParent == null)
        {
            // Everything stays hidden when there is no 3D target.
            return;
        }
        // 父物体进行更换，设置方向和缩放
        spriteRenderTips.transform.SetParent(tipsParent.transform);
        spriteRenderTips.transform.localPosition = new Vector3(0.4f, -0.3f, -0.8f);
        spriteRenderTips.transform.localScale = Vector3.one * 0.3f;
        spriteRenderTips.transform.localEulerAngles = Vector3.zero;
        spriteRenderTips.gameObject.layer = 17;
    }

    /// <summary>
    /// 创建UI提示标记
    /// </summary>
    /// <param name="go">所要提示的UI物体</param>
    /// <param name="isNeedTipImageAnimation">是否需要动画</param>
    ///  <param name="isNeedTipsImage">是否需要提示</param>
    private void CreateGuideUITips(GameObject go, bool isNeedTipsImage = false, bool isNeedTipImageAnimation = false)
    {
        // Mode 2 hides both hands and brings the sprite marker home; the UI hand object is not
        // reactivated in this method.
        ClearBackTips(2);
        tipsParent = go;

        // 绑定新的tipsParent，UI提示标记的位置和局部旋转角度的控制，使其与所要提示的UI物体一致
        imageUITips.transform.SetParent(tipsParent.transform, true);
        imageUITips.transform.localScale = Vector3.one;
        // The -30° tilt is the resting pose; Update restores it after each press.
        imageUITips.transform.localEulerAngles = new Vector3(0f, 0f, -30f);
        imageUITips.rectTransform.sizeDelta = sizeOfHand;
        imageUITips.rectTransform.localPosition = positionOfHand;
        //解决在战斗中手型图标和提示图标异常，保证显示正确
        if (isInTheGameScene)
        {
            // In battle the sprite, offset, scale and rotation override the per-target values
            // chosen in MakeSureSizeAndPosition.
            imageUITips.sprite = tipsSprites[0];
            imageUITips.rectTransform.localPosition = new Vector3(50f, 0f, 0f);
            imageUITips.rectTransform.localScale = new Vector3(1, 1, 1);
            imageUITips.rectTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
        if (isNeedTipsImage)
        {
            //是否需要提示
            tipsImage.gameObject.SetActive(true);
            tipsImage.transform.SetParent(imageUITips.transform, false);
            tipsImage.transform.localPosition = new Vector3(50f, 10f, 0f);
            //在特殊位置创建提示图片
            if (targetObj.gameObject.name.ToLower().Equals("otherbutton-upg"))
            {
                tipsImage.transform.localPosition = new Vector3(40, -65f, 0f);
            }
            else if (targetObj.gameObject.name.ToLower().Equals("button-newguide"))
            {
                tipsImage.transform.localPosition = new Vector3(15, -50f, 0f);
            }
            tipsImage.transform.localEulerAngles = imageUITips.transform.localEulerAngles;
            // Besides returning the caption, this call sets animationEndPosition for the animation
            // below.
            string temp = TipsStringReturn(go);
            //根据字数改变图片长度
            tipsImage.rectTransform.sizeDelta = new Vector2(temp.Length * 23 + 15, tipsImage.rectTransform.sizeDelta.y);
            tipsText.text = temp;
            if (isInTheGameScene)
            {
                //战斗中tip的缩放
                tipsImage.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                tipsImage.transform.localScale = Vector3.one;
            }
        }
        // On the animated path the caption, sprite marker and ripples become siblings of the hand
        // under the target, so they share one local space with the tweened hand.
        if (isNeedTipImageAnimation)
        {
            //是否需要引导动画
            tipsImage.transform.SetParent(imageUITips.transform.parent, true);
            spriteRenderTips.transform.SetParent(imageUITips.transform.parent, false);
            // This scale of 45 is the base that the per-target divisions below adjust.
            spriteRenderTips.transform.localScale = Vector3.one * 45;
            // GameObject.Find needs an active object named UI at this moment.
            frontCamera.transform.SetParent(GameObject.Find("UI").transform, false);
            //解决在布局更改是点击坐标异常
            frontCamera.transform.localPosition = new Vector3(0, 0, 0);
            frontCamera.gameObject.SetActive(true);
            // Only the Image component is disabled; the hand object still carries the tween, and
            // Update copies its pose and sprite onto the visible SpriteRenderer.
            imageUITips.enabled = false;
            fingerRipples.transform.SetParent(imageUITips.transform.parent, true);
            fingerRipples.transform.localScale = Vector3.one;
            if (targetObj.name.ToLower().Equals("button-equip"))
            {
                // Ripples go to the end point minus half the hand size, with a per-target nudge;
                // for button-equip, end (50,35) and size (80,96) give x = 50 - 40 - 10 = 0 and y =
                // 35 - 48 + 10 = -3.
                fingerRipples.transform.localPosition = new Vector3(animationEndPosition.x - imageUITips.rectTransform.sizeDelta.x / 2 - 10, animationEndPosition.y - imageUITips.rectTransform.sizeDelta.y / 2 + 10, -200f);
            }
            else if (targetObj.name.ToLower().Equals("button-upg"))
            {
                fingerRipples.transform.localPosition = new Vector3(animationEndPosition.x - imageUITips.rectTransform.sizeDelta.x / 2 - 25, animationEndPosition.y - imageUITips.rectTransform.sizeDelta.y / 2 + 10, -200f);
            }
            else if (targetObj.name.ToLower().Equals("card"))
            {
                fingerRipples.transform.localPosition = new Vector3(animationEndPosition.x - imageUITips.rectTransform.sizeDelta.x / 2 - 15, animationEndPosition.y - imageUITips.rectTransform.sizeDelta.y / 2, -200f);
            }
            else
            {
                // The z of -200 matches the depth offset Update gives the sprite marker.
                fingerRipples.transform.localPosition = new Vector3(animationEndPosition.x - imageUITips.rectTransform.sizeDelta.x / 2, animationEndPosition.y - imageUITips.rectTransform.sizeDelta.y / 2 + 15, -200f);
            }
            if (targetObj.name.ToLower().Equals("card") || targetObj.name.ToLower().Equals("button-upg"))
            {
                imageUITips.transform.localScale *= 1.2f;
                tipsImage.transform.localScale *= 1.2f;
                // Dividing by 0.65 enlarges about 1.54 times, so 45 becomes about 69.2.
                spriteRenderTips.transform.localScale = new Vector3(spriteRenderTips.transform.localScale.x / 0.65f, spriteRenderTips.transform.localScale.y / 0.65f, spriteRenderTips.transform.localScale.z / 0.65f);
            }
            else if (targetObj.name.ToLower().Contains("attack") || targetObj.name.ToLower().Equals("button-upg"))
            {
                //进攻按钮
                tipsImage.transform.localScale = Vector3.one * 0.75f;
                // 45 / 1.5 gives 30, a smaller marker for attack buttons.
                spriteRenderTips.transform.localScale = new Vector3(spriteRenderTips.transform.localScale.x / 1.5f, spriteRenderTips.transform.localScale.y / 1.5f, spriteRenderTips.transform.localScale.z / 1.5f);
            }
            else if (targetObj.name.ToLower().Contains("button-equip"))
            {
                // 45 / 0.75 gives 60; the caption grows by the same factor.
                spriteRenderTips.transform.localScale = new Vector3(spriteRenderTips.transform.localScale.x / 0.75f, spriteRenderTips.transform.localScale.y / 0.75f, spriteRenderTips.transform.localScale.z / 0.75f);
                tipsImage.transform.localScale = new Vector3(tipsImage.transform.localScale.x / 0.75f, tipsImage.transform.localScale.y / 0.75f, tipsImage.transform.localScale.z / 0.75f);
            }
            else
            {
                tipsImage.transform.localScale = new Vector3(1, 1, 1);
            }
            tipsImage.transform.localEulerAngles = Vector3.zero;
            // Starts the tap loop that Update keeps repeating.
            HandAnimationControl(animationEndPosition);
        }
    }


    /// <summary>
    /// 战斗开始时的手势动画
    /// </summary>

    public void GameScenesDoAnimation(Vector3 endPo)
    {
        // Shows the hand and resets its scale and start offset, since a previous shrink may have
        // left it at zero.
        imageUITips.gameObject.SetActive(true);
        imageUITips.enabled = true;
        imageUITips.transform.localScale = new Vector3(1, 1, 1);
        imageUITips.transform.localPosition = new Vector3(40, 35, 0);
        // Three-second linear move; the shrink and tilt tweens are built paused so the completion
        // callback can restart them each cycle.
        domove = imageUITips.rectTransform.DOLocalMove(endPo, 3).SetEase(Ease.Linear).SetAutoKill(false).SetRelative(false);
        doscaleToZero = imageUITips.rectTransform.DOScale(Vector3.zero, 0.4f).SetAutoKill(false).SetEase(Ease.Linear).SetRelative(false).Pause();
        dorotate = imageUITips.rectTransform.DOLocalRotate(new Vector3(0, 0, -30f), 0.4f).SetAutoKill(false).SetEase(Ease.Linear).SetRelative(false).Pause();
        domove.PlayForward();
        domove.OnPlay(() =>
        {
            // Moves the frame next to the hand at half size each time the move starts playing, and
            // resets the scale the shrink reduced.
            sceneFrameImage.gameObject.SetActive(true);
            sceneFrameImage.transform.SetParent(imageUITips.transform.parent, false);
            sceneFrameImage.transform.localScale = Vector3.one * 0.5f;
            sceneFrameImage.transform.localEulerAngles = Vector3.zero;
            // Keeps the hand drawn above the frame.
            imageUITips.transform.SetAsLastSibling();
            imageUITips.transform.localScale = new Vector3(1, 1, 1);
        });
        domove.OnUpdate(() =>
        {
            //画面框的位置固定在手部箭头顶端
            sceneFrameImage.transform.localPosition = imageUITips.transform.localPosition + new Vector3(-40f, -60f, 0);
        });
        //动画完成后，执行缩放+旋转，结束后重新播放位置移动
        domove.OnComplete(() =>
        {
            // The shrink and the tilt to -30° run together; after the shrink's 0.4 s a delayed
            // action restarts the cycle.
            doscaleToZero.Restart(true);
            dorotate.PlayForward();
            GameUtility.GetInstance().DelayTime(doscaleToZero.Duration(), () =>
            {
                if (!isFirst)
                {
                    // Normally the move jumps back to its start and the frame hides until the next
                    // play shows it again.
                    domove.Rewind(true);
                    sceneFrameImage.gameObject.SetActive(false);

                }
                else
                {
                    isFirst = !isFirst;
                }
                // The tilt is always undone before the move replays.
                dorotate.Rewind(true);
                domove.PlayForward();
            });
        });
    }



    /// <summary>
    /// 清空动画
    /// </summary>
    public void ClearnAnimation(bool isFirst)
    {
        // Stored for the battle loop's completion callback to read.
        this.isFirst = isFirst;
        // Both branches kill all three battle tweens, so GameScenesDoAnimation must have run first
        // and must run again to restart the loop.
        if (isFirst)
        {
            sceneFrameImage.gameObject.SetActive(false);
            dorotate.Rewind(true);
            domove.Rewind(true);
            dorotate.Kill(true);
            domove.Kill(true);
            doscaleToZero.Kill(true);
        }
        else
        {
            // The non-first path also leaves battle mode, which changes later caption and hand
            // placement.
            isInTheGameScene = false;
            domove.Kill(true);
            doscaleToZero.Kill(true);
            dorotate.Kill(true);
            sceneFrameImage.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 重设父物体，保证正确使用UI
    /// </summary>
    /// -----销毁新手引导标记物体
    public void ClearBackTips(int number)
    {
        // Stops the tap tween so it stops moving the hand; HandAnimationControl builds a new one.
        if (dolocalMove != null)
        {
            dolocalMove.Rewind(true);
            dolocalMove.Kill(true);
        }
        // 1 prepares for the 3D marker, 2 for the UI hand, and any other number is a full teardown
        // that also restores the target.
        if (number == 1)
        {
            imageUITips.gameObject.SetActive(false);
            // Assigning parent keeps world position, like SetParent with worldPositionStays true.
            imageUITips.transform.parent = transform;
            tipsImage.transform.parent = transform;
            fingerRipples.transform.SetParent(transform, false);
            fingerRipples.gameObject.SetActive(false);
        }
        else if (number == 2)
        {
            imageUITips.gameObject.SetActive(false);
            spriteRenderTips.gameObject.SetActive(false);
            spriteRenderTips.transform.parent = transform;
        }
        else
        {
            //解决在游戏里点击动画引导起始阶段，返回目标物体异常bug，保证物体回到父物体时，坐标还是从新设置的4个坐标点出发，
            //且父物体引用不会发生变化，引起后面物体重设父物体时的异常
            spriteRenderTips.gameObject.SetActive(false);
            imageUITips.gameObject.SetActive(false);
            spriteRenderTips.transform.parent = transform;
            imageUITips.transform.parent = transform;
            sceneFrameImage.transform.parent = transform;
            tipsImage.transform.parent = transform;
            // Undoes the shop reparenting that CreateGuidePanel did for guide ids 1 or 4, only
            // when both saved parents exist.
            if (GamePlayData.GetInstance().GetNoviceGuideId() == 2 || GamePlayData.GetInstance().GetNoviceGuideId() == 5)
            {
                if (isInTheShop)
                {
                    isInTheShop = false;
                    if (oldParent_parent != null && oldParent != null)
                    {
                        oldParent.transform.SetParent(oldParent_parent, true);
                    }
                }
            }
            // Returns the target from the guide panel to the parent recorded in CreateGuidePanel.
            if (targetObj != null && oldParent != null)
            {
                //个别,解决多次新手引导后父物体异常导致paraent报错
                targetObj.transform.SetParent(oldParent, true);
            }
            if (guidePanelImage != null && guidePanelImage.gameObject.activeInHierarchy)
            {
                guidePanelImage.gameObject.SetActive(false);
            }
            spriteRenderTips.gameObject.SetActive(false);
            spriteRenderTips.transform.parent = transform;
            fingerRipples.gameObject.SetActive(false);
            fingerRipples.gameObject.transform.SetParent(gameObject.transform, false);
            // The front camera goes home and is hidden, so the next animated step must enable it
            // again.
            frontCamera.transform.SetParent(gameObject.transform, false);
            frontCamera.gameObject.SetActive(false);
        }
        // Every mode ends with the sprite marker and caption hidden and both hands showing the
        // index 0 sprite.
        spriteRenderTips.gameObject.SetActive(false);
        tipsImage.gameObject.SetActive(false);
        imageUITips.sprite = tipsSprites[0];
        spriteRenderTips.sprite = tipsSprites[0];
    }



    /// <summary>
    /// 创建新手引导图片
    /// </summary>
    public void CreateGuidePanel(Transform tf, Transform oldPar, GameObject target, GameObject is3D = null, bool isSmall = false, bool isNeedTipsImage = true, bool isNeedTipImageAnimation = false)
    {
        // The panel is built once and reused: a UI window prefab loses its UIWindowPanel
        // component, and its first child's RawImage becomes a transparent raycast target with
        // PointDownEvents, so clicks outside the target land on it.
        if (noviceGuidePanel == null)
        {
            //获取UIWindowPanel预设体
            noviceGuidePanel = Instantiate(UIResourceManager.GetInstance().GetUIWindowPanelPrefab());
            noviceGuidePanel.transform.GetChild(0).GetComponent<RawImage>().color = new Color(0f, 0f, 0f, 0f);
            Destroy(noviceGuidePanel.GetComponent<UIWindowPanel>());                      // 摧毁UIWindowPanel组件
            noviceGuidePanel.transform.GetChild(0).GetComponent<RawImage>().raycastTarget = true;
            guidePanelImage = noviceGuidePanel.transform.GetChild(0).GetComponent<RawImage>();
            noviceGuidePanel.name = "NoticeGuidePanel";
            guidePanelImage.gameObject.AddComponent<PointDownEvents>();                   // 添加一个事件
        }
        // Parenting without keeping world position lets the panel adopt tf's layout.
        noviceGuidePanel.transform.SetParent(tf, false);
        guidePanelImage.gameObject.SetActive(true);
        guidePanelImage.color = new Color(0f, 0f, 0f, 0f);

        // 值
        oldParent = oldPar;
        targetObj = target;
        for3D = is3D;
        // oldPar must be non-null, because its parent is read here.
        oldParent_parent = oldParent.transform.parent;

        // 确保大小和位置
        MakeSureSizeAndPosition(isSmall);

        // 判断2D和UI类型
        Distinguish2DOr3DUI(targetObj, isNeedTipsImage, isNeedTipImageAnimation);
        // The panel becomes the last child of tf so it draws above its siblings; the target then
        // moves under the panel, keeping its world position, so it draws above the blocker and
        // stays clickable, taking the hand already parented to it.
        noviceGuidePanel.transform.SetAsLastSibling();//置新手引导图片为最下方
        targetObj.transform.SetAsLastSibling();       //置目标物体在最上方
        targetObj.transform.SetParent(noviceGuidePanel.transform, true);
        //强制设置，解决在商店中出现的两个树状图异常卡顿问题
        if (GamePlayData.GetInstance().GetNoviceGuideId() == 1 || GamePlayData.GetInstance().GetNoviceGuideId() == 4)
        {
            if (isInTheShop)
            {
                oldParent.transform.SetParent(noviceGuidePanel.transform, true);
            }
        }
    }

    /// <summary>
    /// 确保大小和位置
    /// </summary>
    /// <param name="isSmall">是否大些</param>
    private void MakeSureSizeAndPosition(bool isSmall)
    {
        // The first match wins, and attack is a substring test, so a name such as button-attack01
        // gets offset (40,65) and a 60 by 72 hand.
        if (targetObj.gameObject.name.ToLower().Contains("attack"))
        {
            positionOfHand = new Vector3(40, 65, 0);
            sizeOfHand = new Vector2(60, 72);
        }
        else if (targetObj.gameObject.name.ToLower().Contains("button-store") || targetObj.gameObject.name.ToLower().Equals("button-buy"))
        {
            positionOfHand = new Vector3(60, 75, 0);
            sizeOfHand = new Vector2(80, 96);
        }
        else if (targetObj.gameObject.name.ToLower().Contains("button-card"))
        {
            positionOfHand = new Vector3(80, 65, 0);
            sizeOfHand = new Vector2(80, 96);
        }
        else if (targetObj.gameObject.name.ToLower().Equals("button-buy"))
        {
            positionOfHand = new Vector3(70, 65, 0);
            sizeOfHand = new Vector2(80, 96);
        }
        else if (targetObj.gameObject.name.ToLower().Equals("otherbutton-upg"))
        {
            positionOfHand = new Vector3(85, 80, 0);
            sizeOfHand = new Vector2(80, 96);
        }
        else if (targetObj.gameObject.name.ToLower().Equals("button-equip"))
        {
            positionOfHand = new Vector3(85, 60, 0);
            sizeOfHand = new Vector2(80, 96);
        }
        else if (targetObj.gameObject.name.ToLower().Equals("button-newguide"))
        {
            positionOfHand = new Vector3(60, 35, 0);
            sizeOfHand = new Vector2(80, 96);
        }
        else
        {
            // Any other name gets offset (80,35) and the standard 80 by 96 hand.
            positionOfHand = new Vector3(80, 35, 0);
            sizeOfHand = new Vector2(80, 96);
        }
    }


    /// <summary>
    /// 提示提示动画位置
    /// </summary>
    private string TipsStringReturn(GameObject go)
    {
        // Returns the caption and, as a side effect, sets where the tap animation ends; names with
        // no override keep (50,10,0).
        string returnString = string.Empty;
        animationEndPosition = new Vector3(50, 10, 0);
        // Substring tests come before exact ones, so a name containing one of these words is
        // caught here before any exact-name branch.
        if (go.name.ToLower().Contains("button-game2"))
        {
            returnString = "开始星球探索";
        }
        else if (go.name.ToLower().Contains("button-store"))
        {
            returnString = "进入商店";
            animationEndPosition = new Vector3(20, 50, 0);
        }
        else if (go.name.ToLower().Contains("button-card"))
        {
            returnString = "进入我的收藏";
            animationEndPosition = new Vector3(40, 50, 0);
        }
        else if (go.name.ToLower().Contains("button-science"))
        {
            returnString = "选择出战种族";
        }
        else if (go.name.ToLower().Contains("start"))
        {
            returnString = "选择星球任务进行战斗";
        }
        else if (go.name.ToLower().Contains("attack"))
        {
            animationEndPosition = new Vector3(10, 40, 0);
            returnString = "开始进攻！";
        }
        else if (go.name.ToLower().Equals("card"))
        {
            returnString = "选择卡牌";
        }
        else if (go.name.ToLower().Equals("button-upg"))
        {
            returnString = "对卡牌进行升级";
        }
        else if (go.name.ToLower().Equals("button-equip"))
        {
            returnString = "装备选定的卡牌";
            animationEndPosition = new Vector3(50, 35, 0);
        }
        else if (go.name.ToLower().Equals("button-buy"))
        {
            returnString = "购买卡牌";
            animationEndPosition = new Vector3(30, 50, 0);
        }
        else if (go.name.ToLower().Equals("otherbutton-upg"))
        {
            animationEndPosition = new Vector3(65, 50, 0);
            returnString = "对卡牌进行升级";
        }
        else if (go.name.ToLower().Equals("button-newguide"))
        {
            animationEndPosition = new Vector3(30, 15, 0);
            returnString = "挑战新兵训练师";
        }
        else if (go.name.ToLower().Equals("button-game"))
        {
            returnString = "开始训练";
        }
        else if (isInTheGameScene)
        {
            returnString = "拖动卡牌进入战场";
        }
        else
        {
            returnString = "暂时还没有哈";
        }
        return returnString;
    }




    /// <summary>
    /// 新手引导(动画)
    /// </summary>
    public void HandAnimationControl(Vector3 endPos)
    {
        // Resets the Update timers so a replay pending from an earlier loop cannot fire on the new
        // tween.
        addTimer = 0;
        isAddTimer = false;
        //重置变量
        littleAddTimer = false;
        // Moves from wherever the hand sits now to endPos in doMoveTime seconds; the tween is kept
        // so Update can reverse and replay it.
        dolocalMove = imageUITips.rectTransform.DOLocalMove(endPos, doMoveTime).SetAutoKill(false).SetEase(Ease.Linear);
        //播放
        dolocalMove.PlayForward();

        // Reveals the sprite marker, which Update positions from the hand each frame.
        dolocalMove.OnPlay(() =>
        {
            //动画提示图片出现
            spriteRenderTips.gameObject.SetActive(true);
            GetComponent<Image>().sprite = tipsSprites[0];
        });

        // At the end point the hand straightens and switches to the index 1 sprite, the 0.2 s
        // pause starts, and ripples show for one particle lifetime.
        dolocalMove.OnComplete(() =>
        {
            //动画完成
            imageUITips.transform.localEulerAngles = new Vector3(0, 0, 0);
            //种族图片也发生改变
            imageUITips.sprite = tipsSprites[1];
            //开始计时
            littleAddTimer = true;
            //开启波特效
            fingerRipples.gameObject.SetActive(true);
            // Runs as a coroutine on this component, hiding the ripples after startLifetime
            // seconds.
            CallBack(fingerRipples.startLifetime, () =>
            {
                //关闭波动特效
                fingerRipples.gameObject.SetActive(false);
            });

        });
    }

    private void RePlayAction()
    {
        // Needs dolocalMove from HandAnimationControl; it replays the forward move, so its OnPlay
        // and OnComplete run again.
        dolocalMove.PlayForward();
    }


    private void CallBack(float time, System.Action callBack)
    {
        // Wraps a delayed callback in a coroutine owned by this component.
        StartCoroutine(JustCallBack(time, callBack));
    }

    private IEnumerator JustCallBack(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);
        // A null callback just ends after the wait.
        if (callBack != null)
            callBack.Invoke();
    }

    void Update()
    {
        // Second half of the tap loop: after the backward move's doMoveTime, the forward move
        // replays.
        if (isAddTimer)
        {
            addTimer += Time.deltaTime;
            if (addTimer > doMoveTime)
            {
                RePlayAction();
                isAddTimer = false;
                addTimer = 0;
            }
        }
        // After the 0.2 s pause the hand tilts back, restores its normal sprite and heads back,
        // which starts the replay timer above.
        if (littleAddTimer)
        {
            timer += Time.deltaTime;
            if (timer > 0.2f)
            {
                imageUITips.transform.localEulerAngles = new Vector3(0, 0, -30f);
                imageUITips.sprite = tipsSprites[0];
                dolocalMove.PlayBackwards();
                //重设定时器变量
                isAddTimer = true;
                timer = 0;
                littleAddTimer = false;
            }

        }
        // 3D提示箭头
        if (spriteRenderTips.transform.parent != transform)
        {
            spriteRenderTips.transform.localPosition = imageUITips.transform.localPosition + new Vector3(0, 0, -200f);
            spriteRenderTips.transform.localEulerAngles = imageUITips.transform.localEulerAngles;
            spriteRenderTips.sprite = imageUITips.sprite;
        }
        else
        {
            // At home the marker is forced hidden every frame.
            spriteRenderTips.transform.gameObject.SetActive(false);
        }
    }



}
