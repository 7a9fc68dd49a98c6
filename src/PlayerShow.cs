/*
 * Fills the player card with nickname, level, experience text and a level progress bar from
 * GamePlayData when Init is called, and keeps the nickname current through the
 * "event_nickname_change" event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerShow : MonoBehaviour, IEventListener
{
    private Text nicknameText;
    private Text levelText;
    private Text expText;
    private Slider levelSlider;

    void Awake()
    {
        nicknameText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Nickname");
        levelText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Level");
        expText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Exp");
        levelSlider = GameUtility.FindDeepChild<Slider>(this.gameObject, "Slider-Level");
    }

    public void Init()
    {
        nicknameText.text = GamePlayData.GetInstance().GetPlayerNickname();
        levelText.text = GamePlayData.GetInstance().GetPlayerLevel().ToString() + "级";
        expText.text = GamePlayData.GetInstance().GetPlayerLevelExp() + " / "
            + GamePlayData.GetInstance().GetPlayerLevelExpFull();
        // Multiplying by 1.0f forces float division: 30 exp out of 120 gives 0.25, where integer
        // division would give 0.
        levelSlider.value = GamePlayData.GetInstance().GetPlayerLevelExp() * 1.0f / GamePlayData.GetInstance().GetPlayerLevelExpFull();
        // At level 30 the bar is forced full and the exp text is replaced, overriding the values
        // set just above.
        if(GamePlayData.GetInstance().GetPlayerLevel() == 30)
        {
            levelSlider.value = 1.0f;
            expText.text = "已满级";
        }
    }

    void OnEnable()
    {
        RegisterEvent();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    void OnPlayerBtnClick()
    {
        AudioManager.defaultManager.PlayEffect( EffectType.Button);
        UIMainController.GetInstance().Push(UIType.PlayerPanel);
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener(
            "event_nickname_change", OnNickNameChange);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener(
            "event_nickname_change", OnNickNameChange);
    }

    /// <summary>
    /// Only the nickname is refreshed on this event; level and experience change only when Init
    /// runs again.
    /// </summary>
    public void OnNickNameChange()
    {
        nicknameText.text = GamePlayData.GetInstance().GetPlayerNickname();
    }
}
