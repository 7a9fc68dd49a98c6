// Stand-in for the Highlighting System asset: the camera's HighlightingRenderer with its blur
// settings, and a Highlighter per object, told the colour to glow with. Nothing is drawn.
using UnityEngine;

namespace HighlightingSystem
{
    public class HighlightingRenderer : MonoBehaviour
    {
        public int downsampleFactor = 4;
        public float blurMinSpread = 0.65f;
        public float blurSpread = 0.25f;
        public float blurIntensity = 0.3f;
    }

    public class Highlighter : MonoBehaviour
    {
        /// <summary>Turns the constant highlight on in the given colour, fading in over time seconds.</summary>
        public void ConstantOn(Color color, float time) { }
    }
}
