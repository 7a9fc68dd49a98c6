// Stand-in for uGUI-Effect-Tool's GradientColor (namespace UiEffect): a mesh effect that tints a
// UI graphic's vertices from colorBottom at its lowest vertex to colorTop at its highest.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UiEffect
{
    public class GradientColor : BaseMeshEffect
    {
        public Color colorTop = Color.white;
        public Color colorBottom = Color.black;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0) return;
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            float bottom = verts[0].position.y, top = bottom;
            foreach (UIVertex v in verts)
            {
                bottom = Mathf.Min(bottom, v.position.y);
                top = Mathf.Max(top, v.position.y);
            }
            float height = top - bottom;
            for (int i = 0; i < verts.Count; i++)
            {
                UIVertex v = verts[i];
                v.color = v.color * Color.Lerp(colorBottom, colorTop, height > 0 ? (v.position.y - bottom) / height : 1f);
                vh.SetUIVertex(v, i);
            }
        }
    }
}
