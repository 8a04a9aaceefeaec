/*
 * Shows one page as a two-sided strip of quads that curls over a set time. Init builds the mesh
 * once. NextPage activates the page and records a start time; Update then bends the strip through
 * _make_curve for TIME_NEXT seconds and hides the page. Spread assigns a texture and shows the
 * page flat and still. A zero start time means no animation is running.
 */
using UnityEngine;

public class BookPage : MonoBehaviour
{
    MeshFilter mf;
    float timeToNext; // 다음 페이지가 슬라이드 될때까지의 경과 시간
    bool ready;

    static int NUM_PART = 16;
    static float TIME_NEXT = 1.0f;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Init can run from Start or first from _make_curve through Spread, so the guard makes it
        // build the mesh only once.
        if( ready == true )
            return;

        ready = true;

        mf = GetComponent<MeshFilter>();
        mf.mesh = _build_mesh( NUM_PART );
    }

    Mesh _build_mesh( int part )
    {
        // With part = 16 there are 17 vertices per row and 34 per face, so 68 vertices in all;
        // there are 96 indices per face and 192 in all.
        int num_side = part + 1;
        int num_tri_side = part * 6;
        int num_tri_total = num_tri_side * 2;
        int num_tri_tube = num_side * 2;
        int num_total = num_tri_tube * 2;
        int[] triangles = new int[ num_tri_total ];

        var vertices = new Vector3[ num_total ];
        var uvs = new Vector2[ num_total ];

        float rate = 1f / part;
        for( int i=0 ; i<2 ; ++i )
        {
            for( int j=0 ; j<num_side ; ++j )
            {
                var n = i*num_side + j;
                // Row 0 is the top edge, at y = 0.5 with v = 1, and row 1 is at y = -0.5 with v =
                // 0. x runs from -0.5 to 0.5.
                vertices[ n ] = new Vector3( rate * j - 0.5f, 0.5f - i, 0f );
                uvs[ n ] = new Vector2( rate * j, 1f - i );

                // The back face gets its own copy of each vertex so RecalculateNormals can give it
                // separate normals.
                vertices[ n + num_tri_tube ] = vertices[ n ];
                uvs[ n + num_tri_tube ] = uvs[ n ];
            }
        }

        for( int i=0 ; i<1 ; ++i )
        {
            for( int j=0 ; j<part ; ++j )
            {
                var k = 6 * (i*part + j);
                var a = i*num_side + j;
                var b = (i+1)*num_side + j;

                triangles[ k ] = a;
                triangles[ k+1 ] = a+1;
                triangles[ k+2 ] = b;
                triangles[ k+3 ] = b;
                triangles[ k+4 ] = a+1;
                triangles[ k+5 ] = b+1;

                // The back triangles reuse the pattern with reversed winding on the copied
                // vertices, so the page shows from both sides.
                k += num_tri_side;
                a += num_tri_tube;
                b += num_tri_tube;

                triangles[ k ] = a+1;
                triangles[ k+1 ] = a;
                triangles[ k+2 ] = b+1;
                triangles[ k+3 ] = b+1;
                triangles[ k+4 ] = a;
                triangles[ k+5 ] = b;
            }
        }

        var mesh = new Mesh();
        mesh.name = part==1 ? "BasePage" : "NextPage";
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        return mesh;
    }

    void _make_curve( float rate )
    {
        Init();

        // At rate 0, begin and arc are both 0, so the page stays flat. At rate 0.5, begin is 35.1
        // and the raw end of 289.7 is capped to 200, leaving an arc of 164.9. At rate 1, begin is
        // 120 and the arc is 80.
        float s = Mathf.Sin( rate * Mathf.PI * 0.5f );
        float c = 1f - Mathf.Cos( rate * Mathf.PI * 0.5f );
        float begin = c * 120f;
        float arc = s * 360f;
        float end = Mathf.Min( 200f, begin + arc );
        arc = end - begin;

        const float PI2 = Mathf.PI * 2f;
        float length = PI2 * arc / 360f;
        float radius = 0f;
        if( length > 0.001f )
            radius = 1f / length;

        int num_side = NUM_PART + 1;
        // Here 34 is the vertex count of one face, and it must match the back-face offset used
        // when the mesh was built.
        int num_tri_side = num_side * 2;
        int num_total = num_tri_side * 2;

        var vertices = new Vector3[ num_total ];

        for( int j=0 ; j<num_side ; ++j )
        {
            float x = (float)j / NUM_PART;
            float t = x * arc * Mathf.Deg2Rad - Mathf.PI * 0.5f;
            Vector3 p;
            if( radius == 0f )
            {
                p = new Vector3( x, 0f, 0f );
            }
            else
            {
                // At j = 0, t is -90 degrees, which gives p = (0,0,0), so the left edge stays
                // fixed while the rest of the page curls.
                p = new Vector3( Mathf.Cos( t ), 0f, -Mathf.Sin( t ) - 1 ) * radius;
            }
            p = Quaternion.Euler( 0f, begin, 0f ) * p;

            for( int i=0 ; i<2 ; ++i )
            {
                int n = i * num_side + j;
                // z is scaled to 80%, and x is shifted so the pinned edge sits at -0.5 as in the
                // built mesh.
                vertices[ n ] = new Vector3( p.x - 0.5f, 0.5f - i, p.z * 0.8f );

                vertices[ n + num_tri_side ] = vertices[ n ];
            }
        }

        // Only positions are replaced; the uvs and triangles from the built mesh stay as they are.
        mf.mesh.vertices = vertices;
        mf.mesh.RecalculateNormals();
    }

    public void NextPage()
    {
        gameObject.SetActive( true );
        timeToNext = Time.timeSinceLevelLoad;
        if( ContainerSys.SoundContainer.single != null )
            ContainerSys.SoundContainer.single.Play( "nextpage" );
    }

    public void Spread( Texture tex )
    {
        GetComponent<Renderer>().material.mainTexture = tex;

        // 사용 페이지는 켜지게 만든다
        gameObject.SetActive( true );
        // Clearing the start time stops Update, and rate 0 lays the page flat.
        timeToNext = 0f;
        _make_curve( 0f );
    }

    void Update()
    {
        if( timeToNext == 0f )
            return;

        float elapsed = Time.timeSinceLevelLoad - timeToNext;
        // For example, after 0.5 s the rate is 0.5; once it reaches 1 the page is hidden.
        float rate = Mathf.Min( 1f, elapsed / TIME_NEXT );
        if( rate >= 1f )
        {
            gameObject.SetActive( false );
            return;
        }

        _make_curve( rate );
    }
}
