// Stand-in for Unity's audio: sound is the device's, so an AudioSource only notes what it plays
// (its clip, and for how long it counts as playing); a looping source shows in the screen dump.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public float length => m_Length;
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        float m_StartedAt = -1f;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => m_StartedAt >= 0 && m_Clip != null && (m_Loop || Time.time - m_StartedAt < m_Clip.length);
        public void Play() { m_StartedAt = Time.time; }
        public void Stop() { m_StartedAt = -1f; }
        public void PlayOneShot(AudioClip clip) { }
        internal protected override string DumpInfo() => m_Loop && isPlaying && !mute ? "[music: " + m_Clip.name + "]" : null;
    }

    public static class RectTransformUtility
    {
        /// <summary>A screen point in a rect's local space: straight for an overlay canvas, through the camera otherwise.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.WorldToScreenPoint(rect.position).z));
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
