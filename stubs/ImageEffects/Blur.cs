// Stand-in for Unity's Standard Assets image effect Blur, a camera component the game only
// switches on through enabled. Nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour { }
}
