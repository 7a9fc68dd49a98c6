// Stand-in for the Blur Behind image effect: a camera component, toggled through enabled, with
// its blur radius. Nothing is drawn.
using UnityEngine;

public class BlurBehind : MonoBehaviour
{
    public float radius = 2.5f;
}
