/*
 * Recolours a UI graphic's mesh with a vertical two-colour gradient each time the mesh is rebuilt.
 * It first scans every vertex for the lowest and highest y, then colours each vertex by where its
 * y falls between them, blending from bottomColor to topColor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVex
{
[AddComponentMenu( "UI/Effects/Gradient" )]
public class Gradient : UnityEngine.UI.BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh( UnityEngine.UI.VertexHelper helper )
    {
        if( !IsActive() || helper.currentVertCount == 0 )
            return;

        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream( vertexList );

        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for( int i = 1; i < vertexList.Count; i++ )
        {
            float y = vertexList[i].position.y;
            if( y > topY )
            {
                topY = y;
            }
            else if( y < bottomY )
            {
                bottomY = y;
            }
        }

        float uiElementHeight = topY - bottomY;

        UIVertex v = new UIVertex();
        for( int i = 0; i < helper.currentVertCount; i++ )
        {
            helper.PopulateUIVertex( ref v, i );
            // The fraction is 0 at the lowest vertex and 1 at the highest. With bottom -50 and top
            // 50, a vertex at 25 gets 0.75 of the way to topColor.
            v.color = Color32.Lerp( bottomColor, topColor, ( v.position.y - bottomY ) / uiElementHeight );
            helper.SetUIVertex( v, i );
        }
    }
}
}
