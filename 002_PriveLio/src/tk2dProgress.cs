/*
 * Draws one sprite from a 2D Toolkit collection as a horizontal bar showing only Percent of its
 * width. Build, UpdateGeometryImpl and UpdateVerticesImpl all get the sprite definition, let the
 * base fill the per-vertex arrays, and then write a four-vertex mesh. GetVertices narrows the quad
 * and SetUvs picks which slice of the texture it shows. Percent changes refresh only vertices and
 * UVs, while direction changes run a full Build. ReshapeBounds handles editor resizing by turning
 * a corner drag into a new scale and position.
 */
using UnityEngine;
using System;


[AddComponentMenu("2D Toolkit/Sprite/tk2dProgress")]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
[ExecuteInEditMode]
public class tk2dProgress : tk2dBaseSprite
{
    #region Properties
    /// <summary>
    /// Expected range is 0 to 100. It is not clamped, but Mathf.Lerp clamps its factor, so values
    /// above 100 act as 100 and values below 0 act as 0.
    /// </summary>
    public float Percent
    {
        get { return _percent; }
        set
        {
            _percent = value;
            // A vertex refresh is enough here because the vertex count and triangles do not
            // change.
            UpdateVertices();
        }
    }
    public bool IsLeftDraw
    {
        get { return _isLeftDraw; }
        set
        {
            // Rebuilds only on a real change, since Build reallocates arrays and recreates the
            // collider.
            if(value != _isLeftDraw)
            {
                _isLeftDraw = value;
                Build();
            }
        }
    }
    #endregion
    #region Unity.Functions
    void Awake()
    {
        base.Awake();

        // force mesh instance in
        mesh = new Mesh();
        mesh.hideFlags = HideFlags.DontSave;
        GetComponent<MeshFilter>().mesh = mesh;

        // Reset spriteId if it is invalid, then build
        if( Collection ) {
            // An out-of-range id would throw on the spriteDefinitions lookups in Build, so it
            // falls back to the first sprite.
            if( _spriteId < 0 || _spriteId >= Collection.Count ) {
                _spriteId = 0;
            }

            Build();
        }
    }

    /// <summary>
    /// Both meshes are owned by this component, so they are destroyed with it.
    /// </summary>
    protected void OnDestroy()
    {
        if( mesh )
        {
            Destroy( mesh );
        }

        if( meshColliderMesh )
        {
            Destroy( meshColliderMesh );
        }
    }
    #endregion
    #region Functions(Public) 
    /// <summary>
    /// Full rebuild used on start and on direction change. After it, the Update*Impl methods can
    /// refresh parts of the mesh in place.
    /// </summary>
    public override void Build()
    {
        tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];
        meshVertices = new Vector3[def.positions.Length];
        meshColors = new Color32[def.positions.Length];
        meshNormals = new Vector3[0];
        meshTangents = new Vector4[0];
        if(def.normals != null && def.normals.Length > 0)
        {
            meshNormals = new Vector3[def.normals.Length];
        }
        if(def.tangents != null && def.tangents.Length > 0)
        {
            meshTangents = new Vector4[def.tangents.Length];
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        SetColors(meshColors);

        // Covers a Build that runs before Awake, or after the mesh was destroyed.
        if(mesh == null)
        {
            mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSave;
            GetComponent<MeshFilter>().mesh = mesh;
        }

        mesh.Clear();
        // The uploaded vertices come from GetVertices (four corners), not from meshVertices.
        // def.indices must therefore only index vertices 0 to 3.
        mesh.vertices = GetVertices(def.positions, _scale);
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.colors32 = meshColors;
        
        // In these flip modes the sprite is packed rotated, so its horizontal axis runs along the
        // texture's v coordinate. SetUvs then narrows y instead of x.
        bool flipped = def.flipped == tk2dSpriteDefinition.FlipMode.Tk2d || def.flipped == tk2dSpriteDefinition.FlipMode.TPackerCW;
        mesh.uv = SetUvs(def.uvs, flipped);

        mesh.triangles = def.indices;

        mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);

        UpdateMaterial();

        CreateCollider();
    }

    public static tk2dProgress AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
    {
        return tk2dBaseSprite.AddComponent<tk2dProgress>( go, spriteCollection, spriteId );
    }

    public static tk2dProgress AddComponent( GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName )
    {
        return tk2dBaseSprite.AddComponent<tk2dProgress>(go, spriteCollection, spriteName);
    }

    public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor) {
        return CreateFromTexture<tk2dProgress>(texture, size, region, anchor);
    }

    protected override void UpdateGeometry()
    {
        UpdateGeometryImpl();
    }

    protected override void UpdateColors()
    {
        UpdateColorsImpl();
    }

    protected override void UpdateVertices()
    {
        UpdateVerticesImpl();
    }

    protected void UpdateColorsImpl() {
        if (mesh == null || meshColors == null || meshColors.Length == 0) 
            return;

        SetColors(meshColors);
        mesh.colors32 = meshColors;
    }

    protected void UpdateVerticesImpl() {
        tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];

        if (mesh == null || meshVertices == null || meshVertices.Length == 0)
            return;

        // Can happen when sprite is hot reloaded
        if (def.normals.Length != meshNormals.Length) {
            meshNormals = (def.normals != null && def.normals.Length > 0) ? new Vector3[def.normals.Length] : new Vector3[0];
        }
        
        if (def.tangents.Length != meshTangents.Length) {
            meshTangents = (def.tangents != null && def.tangents.Length > 0) ? new Vector4[def.tangents.Length] : new Vector4[0];
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        mesh.vertices = GetVertices(def.positions, _scale);
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;

        bool flipped = def.flipped == tk2dSpriteDefinition.FlipMode.Tk2d || def.flipped == tk2dSpriteDefinition.FlipMode.TPackerCW;
        mesh.uv = SetUvs(def.uvs, flipped);
        mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);
    }

    protected void UpdateGeometryImpl() {
        if (mesh == null)
            return;

        tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];

        // Arrays are reallocated only when the definition's vertex count changed, for example
        // after switching sprites.
        if (meshVertices == null || meshVertices.Length != def.positions.Length) {
            meshVertices = new Vector3[def.positions.Length];
            meshNormals = (def.normals != null && def.normals.Length > 0) ? new Vector3[def.normals.Length] : new Vector3[0];
            meshTangents = (def.tangents != null && def.tangents.Length > 0) ? new Vector4[def.tangents.Length] : new Vector4[0];
            meshColors = new Color32[def.positions.Length];
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        SetColors(meshColors);

        mesh.Clear();
        mesh.vertices = GetVertices(def.positions, _scale);
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.colors32 = meshColors;
        
        bool flipped = def.flipped == tk2dSpriteDefinition.FlipMode.Tk2d || def.flipped == tk2dSpriteDefinition.FlipMode.TPackerCW;
        mesh.uv = SetUvs(def.uvs, flipped);
        mesh.bounds = AdjustedMeshBounds(GetBounds(), renderLayer);

        // Triangles are set last, after Clear and the new vertices, so their indices never point
        // past the vertex count.
        mesh.triangles = def.indices;
    }

    /// <summary>
    /// Only corners 0 and 3 of the definition are read; they give the bar's start and end. The
    /// right edge sits at Percent of the width from corner 0. For example, with x from -1 to 1 and
    /// Percent 50, vertices 1 and 3 get x = 0. The z of every vertex is 0, and x and y are
    /// multiplied component-wise by scale.
    /// </summary>
    protected Vector3[] GetVertices(Vector3[] iPos, Vector3 scale)
    {
        Vector3[] outPos = new Vector3[4];

        outPos[0] = Vector3.Scale(new Vector3(Mathf.Lerp(iPos[0].x, iPos[3].x, 0.0f),
                                              Mathf.Lerp(iPos[0].y, iPos[3].y, 0.0f)), scale);
        outPos[1] = Vector3.Scale(new Vector3(Mathf.Lerp(iPos[0].x, iPos[3].x, Percent / 100.0f),
                                              Mathf.Lerp(iPos[0].y, iPos[3].y, 0.0f)), scale);
        outPos[2] = Vector3.Scale(new Vector3(Mathf.Lerp(iPos[0].x, iPos[3].x, 0.0f),
                                              Mathf.Lerp(iPos[0].y, iPos[3].y, 1.0f)), scale);
        outPos[3] = Vector3.Scale(new Vector3(Mathf.Lerp(iPos[0].x, iPos[3].x, Percent / 100.0f),
                                              Mathf.Lerp(iPos[0].y, iPos[3].y, 1.0f)), scale);

        return outPos;
    }

    /// <summary>
    /// Vertices 0 and 2 form the start edge and 1 and 3 the end edge. Left draw moves the end edge
    /// to show the first Percent of the texture. Right draw moves the start edge by 1 - Percent/100
    /// to show the last Percent. For example, with u from 0.2 to 0.6 and Percent 30, left draw
    /// gives u1 = 0.32 and right draw gives u0 = 0.48.
    /// </summary>
    protected Vector2[] SetUvs(Vector2[] iUv, bool isFlipped)
    {
        Vector2[] outUv = new Vector2[4];

        if(_isLeftDraw)
        {
            if(isFlipped)
            {
                outUv[0] = iUv[0];
                outUv[1] = new Vector2(iUv[1].x, Mathf.Lerp(iUv[0].y, iUv[3].y, Percent / 100.0f));
                outUv[2] = iUv[2];
                outUv[3] = new Vector2(iUv[3].x, Mathf.Lerp(iUv[0].y, iUv[3].y, Percent / 100.0f));
            }
            else
            {
                outUv[0] = iUv[0];
                outUv[1] = new Vector2(Mathf.Lerp(iUv[0].x, iUv[3].x, Percent / 100.0f), iUv[0].y);
                outUv[2] = iUv[2];
                outUv[3] = new Vector2(Mathf.Lerp(iUv[0].x, iUv[3].x, Percent / 100.0f), iUv[2].y);
            }
        }
        else
        {
            if(isFlipped)
            {
                outUv[0] = new Vector2(iUv[0].x, Mathf.Lerp(iUv[0].y, iUv[3].y, 1.0f - Percent / 100.0f));
                outUv[1] = iUv[1];
                outUv[2] = new Vector2(iUv[2].x, Mathf.Lerp(iUv[0].y, iUv[3].y, 1.0f - Percent / 100.0f));
                outUv[3] = iUv[3];
            }
            else
            {
                outUv[0] = new Vector2(Mathf.Lerp(iUv[0].x, iUv[3].x, 1.0f - Percent / 100.0f), iUv[0].y);
                outUv[1] = iUv[1];
                outUv[2] = new Vector2(Mathf.Lerp(iUv[0].x, iUv[3].x, 1.0f - Percent / 100.0f), iUv[2].y);
                outUv[3] = iUv[3];
            }
        }

        return outUv;
    }

    protected override void UpdateMaterial()
    {
        // The material is assigned only when it differs, so a refresh does not reassign an
        // unchanged material.
        if (GetComponent<Renderer>().sharedMaterial != collectionInst.spriteDefinitions[spriteId].materialInst)
        {
            GetComponent<Renderer>().material = collectionInst.spriteDefinitions[spriteId].materialInst;
        }
    }

    protected override int GetCurrentVertexCount()
    {
        // Reports zero before the first Build has allocated anything.
        if (meshVertices == null)
        {
            return 0;
        }
        else
        {
            return meshVertices.Length;
        }
    }

    public override void ForceBuild()
    {
        base.ForceBuild();
        // Hands the mesh back to the MeshFilter after the base rebuild.
        GetComponent<MeshFilter>().mesh = mesh;
    }

    public override void ReshapeBounds(Vector3 dMin, Vector3 dMax)
    {
        tk2dSpriteDefinition sprite = CurrentSprite;

        // untrimmedBoundsData holds the centre and then the size. This value is the scaled minimum
        // corner, not a scale.
        Vector3 oldScale = Vector3.Scale(sprite.untrimmedBoundsData[0] - 0.5f * sprite.untrimmedBoundsData[1], _scale);
        Vector3 newPos = oldScale;

        Vector3 newOrigSize = Vector3.Scale(sprite.untrimmedBoundsData[1], _scale);
        // The drag deltas of the minimum and maximum corners widen the scaled size. For example,
        // size 2, scale 1 and dMin.x = -1 give newSize.x = 3 and newScaleX = 1.5.
        Vector3 newSize = newOrigSize + dMax - dMin;
        float newScaleX = newSize.x / sprite.untrimmedBoundsData[1].x;
        float newScaleY = newSize.y / sprite.untrimmedBoundsData[1].y;

        // This is the minimum corner under the new scale, and it is 0 where the old scale is about
        // zero. In the example it is -1 * 1.5 / 1 = -1.5.
        Vector3 temp = new Vector3(
            Mathf.Approximately(_scale.x, 0.0f) ? 0.0f : (oldScale.x * newScaleX) / _scale.x,
            Mathf.Approximately(_scale.y, 0.0f) ? 0.0f : (oldScale.y * newScaleY) / _scale.y
            );

        // Shifts the object so the new minimum corner lands at the old corner plus dMin. In the
        // example newPos.x = -1 - 1 + 1.5 = -0.5, and the corner ends at -0.5 - 1.5 = -2.
        newPos = newPos + dMin - temp;
        newPos.z = 0.0f;

        // newPos is a local offset, so it is converted to world space before being applied.
        transform.position = transform.TransformPoint( newPos );
        scale = new Vector3( newScaleX, newScaleY, _scale.z );
    }
    #endregion
    #region Fields
    private Mesh          mesh;
    private Vector3[]     meshVertices;
    private Vector3[]     meshNormals;
    private Vector4[]     meshTangents;
    private Color32[]     meshColors;

    /// <summary>
    /// Private without SerializeField, so Unity does not save it, and each loaded bar starts empty
    /// until Percent is set.
    /// </summary>
    private float  _percent    = 0.0f;
    /// <summary>
    /// Serialized so the chosen direction persists in the scene. Change it through IsLeftDraw so
    /// the mesh is rebuilt.
    /// </summary>
    [SerializeField] private bool   _isLeftDraw = false;
    #endregion
}
