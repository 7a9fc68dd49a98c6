// Stand-in for UnityEngine.LayerMask: Unity's built-in layers and the game's own named ones.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "obstacle_layer", "biasmap_layer" };
        public static implicit operator LayerMask(int intVal) => new LayerMask();
        public static int NameToLayer(string layerName) => layerName == "" ? -1 : System.Array.IndexOf(s_Names, layerName);
    }
}
