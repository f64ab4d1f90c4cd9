/*
 * A UI Graphic that clears its mesh, so it occupies a rect but draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hit_Zone : Graphic
{
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
}
