/*
 * Recolors every vertex of a UGUI Text by its height to draw a vertical gradient. ModifyMesh
 * copies the vertices and finds the lowest and highest y. It then maps each vertex to a 0–1
 * fraction of that span, and CenterColor turns the fraction into a color running from bottomColor
 * through a midpoint color to topColor. The center field sets where along the height that midpoint
 * sits.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 让UGUI的Text变色或变成渐变
/// </summary>
[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(Text))]
public class Gradient : BaseMeshEffect
{
    /// <summary>
    /// 上时的颜色
    /// </summary>
    public Color32 topColor = Color.white;

    /// <summary>
    /// 下时的颜色
    /// </summary>
    public Color32 bottomColor = Color.black;
    /// <summary>
    /// 中间位置 取值范围（0-1）
    /// </summary>
    [Range(0f,1f)]
    public float center = 0.5f;
    /// <summary>
    /// 修改顶点的颜色
    /// </summary>
    /// <param name="vh">Vh.</param>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;
        // Returning on an empty mesh keeps the vertexList[0] reads below valid.
        int count = vh.currentVertCount;
        if (count == 0)
            return;
        List<UIVertex> vertexList = new List<UIVertex>();
        for (int i = 0; i < count; i++)
        {
            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, i);
            vertexList.Add(vertex);
        }
        float topY = vertexList[0].position.y;
        float bottomY = vertexList[0].position.y;

        // Both bounds start at vertex 0, so the else-if still finds the true minimum and maximum.
        for (int i = 1; i < count; i++)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }
        float uiElementHeight = topY - bottomY;
        for (int i = 0; i < count; i++)
        {
            UIVertex vertex = vertexList[i];
            // With bottomY 0 and topY 20, a vertex at y 5 gets fraction 0.25.
            Color32 color32 = CenterColor(bottomColor, topColor, ((vertex.position.y - bottomY) / uiElementHeight));
            vertex.color = color32;
            vh.SetUIVertex(vertex, i);
        }
    }

    Color32 CenterColor(Color32 bc, Color32 tc, float time)
    {
        // A center of 0 or 1 paints the whole text a single color.
        if (center == 0)
            return bc;
        if (center == 1)
            return tc;
        // The midpoint color is always halfway between the two colors, whatever center is. For
        // example, with center 0.25 and time 0.625, the upper branch uses (0.625-0.25)/0.75 = 0.5.
        Color32 centerColor = Color32.Lerp(bottomColor, topColor, 0.5f);
        Color32 tem = tc;
        if (time < center)
        {
            tem = Color32.Lerp(bottomColor, centerColor, time / center);
        }
        else
        {
            tem = Color32.Lerp(centerColor, topColor, (time - center) / (1 - center));
        }
        return tem;
    }
}
