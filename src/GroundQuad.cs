/*
 * Gives a MeshFilter that has no shared mesh an upward-facing quad spanning -1 to 1 on x and z.
 * This also runs in edit mode. A missing filter or an existing mesh is left untouched.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundQuad : MonoBehaviour
{
    void Start()
    {
        var mf = gameObject.GetComponent< MeshFilter >();
        if( mf == null || mf.sharedMesh != null )
            return;

        int numV = 4;
        int numI = 6;
        int[] indis = new int[ numI ];

        var vertices = new Vector3[ numV ];
        var normals = new Vector3[ numV ];
        var tangents = new Vector4[ numV ];
        var uvs = new Vector2[ numV ];

        vertices[ 0 ] = new Vector3( -1f, 0f, 1f );
        vertices[ 1 ] = new Vector3(  1f, 0f, 1f );
        vertices[ 2 ] = new Vector3( -1f, 0f, -1f );
        vertices[ 3 ] = new Vector3(  1f, 0f, -1f );
        // uv (0,0) sits at the -x, -z corner, and uv (1,1) at the +x, +z corner.
        uvs[ 0 ] = new Vector2( 0f, 1f );
        uvs[ 1 ] = new Vector2( 1f, 1f );
        uvs[ 2 ] = new Vector2( 0f, 0f );
        uvs[ 3 ] = new Vector2( 1f, 0f );
        normals[ 0 ] = Vector3.up;
        normals[ 1 ] = Vector3.up;
        normals[ 2 ] = Vector3.up;
        normals[ 3 ] = Vector3.up;
        tangents[ 0 ] = new Vector4( 0.5f, 0.5f, 1f, 1f );
        tangents[ 1 ] = new Vector4( 0.5f, 0.5f, 1f, 1f );
        tangents[ 2 ] = new Vector4( 0.5f, 0.5f, 1f, 1f );
        tangents[ 3 ] = new Vector4( 0.5f, 0.5f, 1f, 1f );
        // The triangles 0-1-2 and 2-1-3 share the 1-2 diagonal and run clockwise seen from above,
        // so their front faces point up like the normals.
        indis[ 0 ] = 0;
        indis[ 1 ] = 1;
        indis[ 2 ] = 2;
        indis[ 3 ] = 2;
        indis[ 4 ] = 1;
        indis[ 5 ] = 3;

        var mesh = new Mesh();
        mesh.name = "QuadTangent";
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.triangles = indis;
        mesh.tangents = tangents;
        mesh.uv = uvs;
        mesh.Optimize();

        // Once sharedMesh is set, later runs of Start return at the null check instead of
        // rebuilding.
        mf.sharedMesh = mesh;
    }
}
