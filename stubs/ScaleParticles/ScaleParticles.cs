// Stand-in for the ScaleParticles utility script: an effect grows by ScaleSize. With no particle
// renderer here, the effect's object is scaled by ScaleSize when it starts.
using UnityEngine;

public class ScaleParticles : MonoBehaviour
{
    public float ScaleSize = 1f;

    void Start() => transform.localScale *= ScaleSize;
}
