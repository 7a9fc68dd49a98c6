/*
 * Shows the player's selected race as an icon on this object and a name image on the child
 * "Image-RaceName". Init reads the selection from GamePlayData; while the object is enabled, the
 * "event_race_change" event updates both sprites from the race it carries.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRace : MonoBehaviour, IEventListener
{
    private Image iconImage;
    private Image nameImage;

    void Awake()
    {
        iconImage = transform.GetComponent<Image>();
        nameImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-RaceName");
    }

    void OnEnable()
    {
        RegisterEvent();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    public void Init()
    {
        CardRaceType raceType = GamePlayData.GetInstance().GetSelectCardRaceType();
        iconImage.sprite = UIResourceManager.GetInstance().GetRaceDecideRaceIconSprite(raceType);
        nameImage.sprite = UIResourceManager.GetInstance().GetRaceDecideRaceNameSprite(raceType);
    }

    /// <summary>
    /// The listener exists only while the object is enabled, so a race change made while it is
    /// inactive shows up only after a later Init call.
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<CardRaceType>(
            "event_race_change", OnSelectRaceUpdate);
    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<CardRaceType>(
            "event_race_change", OnSelectRaceUpdate);
    }
    /// <summary>
    /// Uses the race carried by the event directly rather than reading GamePlayData again.
    /// </summary>
    public void OnSelectRaceUpdate(CardRaceType type)
    {
        iconImage.sprite = UIResourceManager.GetInstance().GetRaceDecideRaceIconSprite(type);
        nameImage.sprite = UIResourceManager.GetInstance().GetRaceDecideRaceNameSprite(type);
    }
}
