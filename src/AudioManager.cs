using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's sound: background music on a looping source (audioSource), effects as one-shots on
/// a second source. It sits on the LoadingOnce object, which lives across scenes. Clips come from
/// Resources: music under "Audio/Music/&lt;MusicType&gt;", effects under "Audio/Effect/&lt;EffectType&gt;"
/// or "Audio/Effect/&lt;name&gt;" (a soldier class name, a card's name2, name2 + "Show"). A clip
/// that is not there is not played.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager defaultManager = null;

    private const string MusicPath = "Audio/Music/";
    private const string EffectPath = "Audio/Effect/";

    /// <summary>
    /// The background music source. Manager stops it when a match ends.
    /// </summary>
    public AudioSource audioSource;
    private AudioSource effectSource;

    /// <summary>
    /// Loaded clips by path; a missing clip is kept as null so it is looked up once only.
    /// </summary>
    private Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip>();

    void Awake()
    {
        defaultManager = this;

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = true;

        effectSource = gameObject.AddComponent<AudioSource>();
        effectSource.playOnAwake = false;

        // The volumes saved by Set and BattleSet.
        MusicVolume = GameArchiveData.GetInstance().GetMusicVolume();
        EffectVolume = GameArchiveData.GetInstance().GetEffectVolume();
    }

    public float MusicVolume
    {
        set { audioSource.volume = value; }
    }

    public float EffectVolume
    {
        set { effectSource.volume = value; }
    }

    /// <summary>
    /// Changes the background music; the same music already playing goes on without a restart.
    /// </summary>
    public void PlayBackgroudMusic(MusicType type)
    {
        AudioClip clip = GetClip(MusicPath + type.ToString());
        if (clip == audioSource.clip && audioSource.isPlaying)
        {
            return;
        }
        audioSource.Stop();
        audioSource.clip = clip;
        if (clip != null)
        {
            audioSource.Play();
        }
    }

    public void PlayEffect(EffectType type)
    {
        PlayOneShot(EffectPath + type.ToString());
    }

    /// <summary>
    /// The end-of-match jingles (base breaking, fireworks, victory and defeat), over the music.
    /// </summary>
    public void PlayEffect(MusicType type)
    {
        PlayOneShot(MusicPath + type.ToString());
    }

    public void PlayEffect(string clipName)
    {
        PlayOneShot(EffectPath + clipName);
    }

    /// <summary>
    /// Loads the match's clips while the loading screen shows: the music and every card's sounds.
    /// </summary>
    public void PreloadGameEffect()
    {
        foreach (MusicType type in System.Enum.GetValues(typeof(MusicType)))
        {
            GetClip(MusicPath + type.ToString());
        }
        foreach (var item in GamePlayData.GetInstance().getAllCardData())
        {
            GetClip(EffectPath + item.Value.genericData.name2);
            GetClip(EffectPath + item.Value.genericData.name2 + "Show");
        }
    }

    private void PlayOneShot(string path)
    {
        AudioClip clip = GetClip(path);
        if (clip != null && effectSource.volume > 0)
        {
            effectSource.PlayOneShot(clip);
        }
    }

    private AudioClip GetClip(string path)
    {
        AudioClip clip;
        if (!clipDic.TryGetValue(path, out clip))
        {
            clip = Resources.Load<AudioClip>(path);
            clipDic.Add(path, clip);
        }
        return clip;
    }
}
