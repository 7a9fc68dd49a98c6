// Stand-in for Thinksquirrel's Camera Shake: the scene's CameraShake component (instance) and
// the static Shake, which jolts the main camera numberOfShakes times, one frame each, by random
// offsets within shakeAmount × distance and rotationAmount degrees, shrinking by decay each time,
// then puts the camera back and calls the callback. Overlapping shakes share one rest pose.
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ThinksquirrelSoftware.Utilities
{
    public class CameraShake : MonoBehaviour
    {
        static CameraShake s_Instance;
        int m_Shaking;
        Transform m_Camera;
        Vector3 m_RestPosition;
        Quaternion m_RestRotation;

        public static CameraShake instance => s_Instance;

        void OnEnable() => s_Instance = this;
        void OnDisable() { if (s_Instance == this) s_Instance = null; }

        public static void Shake(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float guiShakeModifier, bool multiplyByTimeScale) =>
            Shake(numberOfShakes, shakeAmount, rotationAmount, distance, speed, decay, guiShakeModifier, multiplyByTimeScale, null);

        public static void Shake(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float guiShakeModifier, bool multiplyByTimeScale, Action callback)
        {
            if (s_Instance == null)
            {
                Debug.LogWarning("CameraShake: there is no CameraShake in the scene");
                return;
            }
            // speed, guiShakeModifier and multiplyByTimeScale are dropped here, so each shake
            // lasts one frame whatever they hold. Camera Shake uses them for the pace of the
            // shake, the GUI's shake and scaling by Time.timeScale.
            s_Instance.StartCoroutine(s_Instance.DoShake(numberOfShakes, shakeAmount, rotationAmount, distance, decay, callback));
        }

        IEnumerator DoShake(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float decay, Action callback)
        {
            Camera cam = Camera.main;
            if (cam != null)
            {
                if (m_Shaking++ == 0)
                {
                    m_Camera = cam.transform;
                    m_RestPosition = m_Camera.localPosition;
                    m_RestRotation = m_Camera.localRotation;
                }
                float strength = 1f;
                for (int i = 0; i < numberOfShakes && m_Camera != null; i++)
                {
                    m_Camera.localPosition = m_RestPosition + Vector3.Scale(RandomUnit(), shakeAmount) * (distance * strength);
                    m_Camera.localRotation = m_RestRotation * Quaternion.Euler(Vector3.Scale(RandomUnit(), rotationAmount) * strength);
                    strength *= 1f - Mathf.Clamp01(decay);
                    yield return null;
                }
                if (--m_Shaking == 0 && m_Camera != null)
                {
                    m_Camera.localPosition = m_RestPosition;
                    m_Camera.localRotation = m_RestRotation;
                }
            }
            callback?.Invoke();
        }

        static Vector3 RandomUnit() => new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }
}
