/*
 * Generates two pieces of scenery under this object on request and shows or hides them with the
 * game state. Build makes one curved, textured wall mesh per texture, each turned an equal share
 * of a full circle. Ground lays out a square grid of tiles that all share one mesh and material.
 * Each of the two first reuses and empties a scene object named Horizon or Ground, or creates one
 * under this transform, and keeps its transform. Update later toggles each direct child's renderer
 * under those kept parents, but only when WorldSkirmish.single.enabled differs from the last state
 * it applied.
 */
using UnityEngine;

public class Horizon : MonoBehaviour
{
	public Texture[] textures;	// 수평선 텍스쳐 배열. 6개 면으로 구성됩니다.
	[Range(4, 32)]
	public float height = 12;	// 수평선의 높이. 단위는 unit(미터).
	[Range(8, 24)]
	public float near = 16;		// 바닥의 끝부분에 위치될 거리이며 적을수록 먼 끝부분이 수평선에 가며짐
	[Range(16, 32)]
	public float far = 24;		// 바닥위의 수평선이 시작되는 거리
	/// <summary>
	/// Build divides each surface's angle by this with integer division: with six textures, 60 / 10
	/// gives 6 columns of cells per surface.
	/// </summary>
	private static int ANGLE_BY_H_VERTEX = 10;	// 수평 버텍스 간의 각도(도). 클수록 삼각형 수가 줄어듭니다.
	/// <summary>
	/// Rows span a quarter turn from the ground to the top: 90 / 15 gives 6 rows of cells.
	/// </summary>
	private static int ANGLE_BY_V_VERTEX = 15;		// 수직 버텍스 간의 각도(도). 클수록 삼각형 수가 줄어듭니다.

	public int ground_value;	// 한면의 바닥수 8개일 경우 8x8개의 바닥이 생성됩니다.
	public float ground_scale = 1f;	// 바닥의 가로세로 크기.
	public Mesh ground_mesh;
	public Material ground_mat;

	/// <summary>
	/// Last visibility applied by Update; it starts false, so nothing is switched until the world
	/// is first seen enabled.
	/// </summary>
	private bool show;
	Transform trParentHorizon;
	Transform trParentGround;
	void Update ()
	{
		if ( WorldSkirmish.single.enabled )
		{
			if ( !show )
			{
				show = true;
				// The parents stay null until Build or Ground runs, so Update skips whichever one
				// has not been built.
				if ( trParentHorizon != null )
				{
					foreach ( Transform tr in trParentHorizon )
						tr.GetComponent<Renderer>().enabled = true;
				}
				if ( trParentGround != null )
				{
					foreach ( Transform tr in trParentGround )
						tr.GetComponent<Renderer>().enabled = true;
				}
			}
		}
		else
		{
			if ( show )
			{
				show = false;
				if ( trParentHorizon != null )
				{
					foreach ( Transform tr in trParentHorizon )
						tr.GetComponent<Renderer>().enabled = false;
				}
				if ( trParentGround != null )
				{
					foreach ( Transform tr in trParentGround )
						tr.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}

	public void Build ( )
	{
		if ( textures == null || textures.Length == 0 )
		{
			Debug.LogError ( "Wasn't set texture" );
			return;
		}

		// GameObject.Find searches the whole scene for an active object with this name, so any
		// active object called Horizon is reused and its children are destroyed.
		GameObject objFindHorizon = GameObject.Find ( "Horizon" );
		if ( objFindHorizon == null )
		{
			GameObject objHorizon = new GameObject ( "Horizon" );
			trParentHorizon = objHorizon.transform;
			trParentHorizon.parent = transform;
			UtilSys.JUtil.InitTransform ( trParentHorizon );
		}
		else
		{
			trParentHorizon = objFindHorizon.transform;
			// DestroyImmediate removes the child at once, so childCount falls on each pass; a
			// deferred Destroy would leave the count unchanged and the loop would not end.
			while ( objFindHorizon.transform.childCount > 0 )
				DestroyImmediate ( trParentHorizon.GetChild ( 0 ).gameObject );
		}

		int num_surface = textures.Length;	// 6개의 면
		int angle_unit_h = 360 / num_surface;		// 수평 즉 영역의 각도(60)
		float rad_unit_h = (Mathf.PI * 2) / num_surface;	// 수평 영역의 라디안(pi/3)

		for ( int i=0; i<num_surface; ++i )
		{
			GameObject objSurface = new GameObject ( "Hor" + i.ToString ( "00" ) );
			Transform trSurface = objSurface.transform;
			trSurface.parent = trParentHorizon;
			trSurface.localPosition = Vector3.zero;
			trSurface.localScale = Vector3.one;
			// Surface i is turned angle_unit_h * i degrees about Y, e.g. 0, 60, ... 300 for six
			// textures, and later gets textures[i].
			trSurface.localEulerAngles = new Vector3 ( 0, angle_unit_h * i, 0 );

			MeshFilter mf = objSurface.AddComponent<MeshFilter> ( );
			Mesh mesh = new Mesh ( );
			mesh.name = "horizon";

			// 위치
			int num_unit_h = angle_unit_h / ANGLE_BY_H_VERTEX;			// 수평 영역을 6등분(60/10=6)
			int num_unit_v = 90 / ANGLE_BY_V_VERTEX;		// 90 / 15 = 6 : 세로 즉 높이 스텝

			float rad_unit_h_cell = (rad_unit_h / num_unit_h);

			// There is one more vertex than cells on each axis: 7 x 7 = 49 vertices and 6 * 6
			// cells * 6 = 216 indices, two triangles per cell.
			int num_height = (num_unit_v + 1);
			int num_width = (num_unit_h + 1);
			int num_vertices = (num_width * num_height);
			int num_indices = (num_unit_h * num_unit_v) * 6;

			Vector3[] vertices = new Vector3[num_vertices];
			Vector2[] uv = new Vector2[num_vertices];
			int[] indices = new int[num_indices];

			float dist = far - near;

			// 버텍스 셋팅
			for ( int w = 0; w < num_width; ++w ) // 가로 버텍스 갯수 산출(열 갯수)
			{
				float angle_h = rad_unit_h_cell * w;
				float u = (float)w / num_unit_h;

				for ( int h = 0; h < num_height; ++h ) // 세로 버텍스 갯수 산출(행 갯수)
				{
					// Vertices are stored column by column, so the vertex one step up is index + 1
					// and the one in the next column is index + num_height.
					int index = (w * num_height) + h;
					float angle_v = (h * ANGLE_BY_V_VERTEX) * Mathf.Deg2Rad;
					// Height is (sin(a - pi/2) + 1) * height = (1 - cos a) * height and radius is
					// near + sin a * dist. This gives a quarter-circle profile from radius near at
					// y 0 out to radius far at y height; with 16, 24 and 12, the 45-degree row
					// sits about 3.5 up at a radius of about 21.7.
					vertices[index] = new Vector3 ( Mathf.Sin (angle_h), (Mathf.Sin ( angle_v - Mathf.PI / 2 ) + 1) * height, Mathf.Cos ( angle_h ) );

					vertices[index].x *= near + Mathf.Cos ( angle_v - Mathf.PI / 2 ) * dist;
					vertices[index].z *= near + Mathf.Cos ( angle_v - Mathf.PI / 2 ) * dist;

					uv[index].x = u;
					// U runs 0 to 1 across one surface and V runs 0 to 1 from the ground row to
					// the top row, so each texture stretches over its whole surface.
					uv[index].y = (float)h / num_unit_v;
				}
			}

			// 인덱스 셋팅
			for ( int w = 0; w < num_unit_h; ++w ) // 가로 버텍스 갯수 산출(열 갯수)
			{
				for ( int h = 0; h < num_unit_v; ++h ) // 세로 버텍스 갯수 산출(행 갯수)
				{
					// Each cell's two triangles are (cur, above, next) and (next, above,
					// next-above), and they share the edge between id_cur + 1 and id_next.
					int index_indice = ((w * num_unit_v) + h) * 6;
					int id_cur = (w * num_height) + h;
					int id_next = ((w + 1) * num_height) + h;

					indices[index_indice + 0] = id_cur;
					indices[index_indice + 1] = id_cur + 1;
					indices[index_indice + 2] = id_next;
					indices[index_indice + 3] = id_next;
					indices[index_indice + 4] = id_cur + 1;
					indices[index_indice + 5] = id_next + 1;
				}
			}

			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = indices;
			mf.sharedMesh = mesh;
			MeshRenderer mr = objSurface.AddComponent<MeshRenderer> ( );
			// Every surface gets a newly created material with this shader, so each one can hold
			// its own texture.
			mr.sharedMaterial = new Material ( Shader.Find ( "Mobile/Particles/Alpha Blended" ) );
			mr.sharedMaterial.mainTexture = textures[i];
		}
	}

	public void Ground ( )
	{
		if ( ground_mesh == null || ground_mat == null )
		{
			Debug.LogError ( "Wasn't set mesh & material" );
			return;
		}

		if ( ground_value == 0 )
		{
			Debug.LogError ( "ground size set 0" );
			return;
		}

		GameObject objFindGround = GameObject.Find ( "Ground" );
		if ( objFindGround == null )
		{
			GameObject objGround = new GameObject ( "Ground" );
			trParentGround = objGround.transform;
			trParentGround.parent = transform;
			UtilSys.JUtil.InitTransform ( trParentGround );
		}
		else
		{
			trParentGround = objFindGround.transform;
			while ( objFindGround.transform.childCount > 0 )
				DestroyImmediate ( trParentGround.GetChild ( 0 ).gameObject );
		}

		// Integer division of ground_value centres the grid. Four tiles of scale 1 give all_range
		// 2 and positions -2..1, which the half-tile shift moves to -1.5..1.5. Three tiles give
		// all_range 1 and positions -1, 0, 1 with no shift.
		float all_range = ground_scale * (ground_value / 2);
		bool even = ground_value % 2 == 0 ? true : false;
		for ( int vert_index=0; vert_index<ground_value; ++vert_index )
		{
			for ( int hori_index=0; hori_index<ground_value; ++hori_index )
			{
				GameObject objGroundElt = new GameObject ( "Grn[" + vert_index.ToString ( "00" ) + "][" + hori_index.ToString ( "00" ) + "]" );
				Transform trGroundElt = objGroundElt.transform;
				trGroundElt.parent = trParentGround;

				float local_pos_x = vert_index * ground_scale - all_range;
				float local_pos_z = hori_index * ground_scale - all_range;
				if ( even )
				{
					local_pos_x += ground_scale / 2;
					local_pos_z += ground_scale / 2;
				}
				trGroundElt.localPosition = new Vector3 ( local_pos_x, 0, local_pos_z );
				// Turns the mesh's local XY plane onto the horizontal XZ plane, the way a Unity
				// quad is laid flat.
				trGroundElt.localEulerAngles = new Vector3 ( 90, 0, 0 );
				trGroundElt.localScale = Vector3.one * ground_scale;

				MeshFilter mf = objGroundElt.AddComponent<MeshFilter> ( );
				// Every tile references the same ground_mesh and ground_mat assets rather than
				// copies of them.
				Mesh mesh = ground_mesh;
				mf.sharedMesh = mesh;
				MeshRenderer mr = objGroundElt.AddComponent<MeshRenderer> ( );
				mr.sharedMaterial = ground_mat;
				mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				mr.receiveShadows = true;
			}
		}
	}
}
