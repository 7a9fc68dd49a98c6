/*
 * Settings panel shown during battle, whose two toggles switch music and sound effects fully on or
 * off. Each toggle click writes a volume of 1 or 0 both to the saved archive and to the live
 * AudioManager. When the window is enabled, it reads the saved volumes back to set the toggle
 * states. The close button pops this window off the UI stack, and every button plays the button
 * sound first.
 */
using UnityEngine;

public class BattleSet : UIBaseWindow {

    KFToggle musicTgScript;
    KFToggle effectTgScript;

    GameObject closeBtnGo;
    GameObject surrenderBtnGo;

    void Awake() {
        musicTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Music");
        effectTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Effect");

        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        surrenderBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Surrender").gameObject;

        // The toggles use raw PointerClick listeners rather than OnClickAdd, and each handler
        // reads IsOn when the click fires.
        EventTriggerListener.AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, musicTgScript.gameObject, OnMusicClick);
        EventTriggerListener.AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, effectTgScript.gameObject, OnEffectClick);

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(surrenderBtnGo, OnSurrenderClick);
    }

    public void OnMusicClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // The volume is binary: an on toggle gives 1 and an off toggle gives 0. It is saved first
        // and then applied, so the archive and the AudioManager hold the same value.
        float volume = 0f;
        if (musicTgScript.IsOn) {
            volume = 1f;
        }
        else {
            volume = 0f;
        }
        GameArchiveData.GetInstance().SetMusicVolume(volume);
        AudioManager.defaultManager.MusicVolume = volume;
    }

    public void OnEffectClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        float volume = 0f;
        if(effectTgScript.IsOn) {
            volume = 1f;
        }
        else {
            volume = 0f;
        }
        GameArchiveData.GetInstance().SetEffectVolume(volume);
        AudioManager.defaultManager.EffectVolume = volume;
    }

    public void OnCloseClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    public void OnSurrenderClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
    }

    public override void OnWindowEnable() {
        // Any saved value other than exactly 0 counts as on; for example, a saved 0.5 shows the
        // toggle on, and the next click stores 1 or 0.
        if (GameArchiveData.GetInstance().GetMusicVolume() == 0) {
            musicTgScript.IsOn = false;
        }
        else {
            musicTgScript.IsOn = true;
        }

        if (GameArchiveData.GetInstance().GetEffectVolume() == 0) {
            effectTgScript.IsOn = false;
        }
        else {
            effectTgScript.IsOn = true;
        }
    }
}
