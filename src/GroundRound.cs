/*
 * Builds a flat disc with a given radius as a fan of 100 triangles around a centre vertex, with
 * all normals pointing up. It assigns the disc to a MeshFilter only when the filter has no shared
 * mesh, and this also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundRound : MonoBehaviour
{
    public float radius = 1f;
    public float uv_scale = 1f;

    static int PART_360 = 100;

    void Start()
    {
        var mf = gameObject.GetComponent< MeshFilter >();
        if( mf == null || mf.sharedMesh != null )
            return;

        int numV = PART_360 + 1;
        int numI = PART_360 * 3;
        int[] indis = new int[ numI ];
        var vertices = new Vector3[ numV ];
        var normals = new Vector3[ numV ];
        var tangents = new Vector4[ numV ];
        var uvs = new Vector2[ numV ];

        // Each slice spans 3.6 degrees.
        float radian = Mathf.PI * 2 / PART_360;

        vertices[ 0 ] = Vector3.zero;
        uvs[ 0 ] = Vector2.zero;
        normals[ 0 ] = Vector3.up;
        for( int i=0 ; i<PART_360 ; ++i )
        {
            float r = radian * i;
            // i = 0 points along +z, and the angles turn toward +x. The uvs reuse the same sine
            // and cosine, so they run from -uv_scale to uv_scale around a centre uv of 0.
            float x = Mathf.Sin( r );
            float z = Mathf.Cos( r );
            vertices[ i + 1 ] = new Vector3( x, 0f, z ) * radius;
            uvs[ i + 1 ] = new Vector2( x, z ) * uv_scale;
            tangents[ i + 1 ] = new Vector4( 0.5f, 0.5f, 1f, 1f );
            normals[ i + 1 ] = Vector3.up;

            int j = i * 3;
            indis[ j ] = 0;
            indis[ j + 1 ] = i + 1;
            // The last slice wraps back to vertex 1 to close the disc. Going from the centre to
            // successive rim points is clockwise from above, so the faces point up.
            indis[ j + 2 ] = i + 1 == PART_360 ? 1 : i + 2;
        }

        var mesh = new Mesh();
        mesh.name = "Round";
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.triangles = indis;
        mesh.tangents = tangents;
        mesh.uv = uvs;
        mesh.Optimize();

        mf.sharedMesh = mesh;
    }
}
