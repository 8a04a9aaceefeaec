/*
 * Each frame while any of its child renderers is on screen, tests whether the main hero, or
 * failing that any enemy-zone unit, appears on screen inside the projected outline of a box
 * anchored at this transform. It then tells every SeeThroughElt it created to switch materials.
 * Awake attaches an element to each descendant that has both a Renderer and a MeshFilter. Those
 * elements' visibility callbacks drive AddVisible and RemoveVisible: the component is enabled when
 * the count goes from zero to one and disabled when the last element leaves the screen. Start
 * fixes the box corners in world space once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeeThrough : MonoBehaviour {
	/// <summary>
	/// When false, dot4 copies dot3, so only the left, top and right edges bound the front test and
	/// the bottom side stays open.
	/// </summary>
	public bool check_bottom;				// z=0 평면을 체크해야 하는지?
	public static bool show_guide = false;

	/// <summary>
	/// Vector2.one converts to (1, 1, 0), so the depth is zero unless it is set.
	/// </summary>
	public Vector3 size = Vector2.one;		// 지정된 크기 안에 대상이 들어가면 막을것이다.
	public bool use_z = true;				// z축에 대해서도 가릴것인지?
	private Vector3 center, down, right, right_down, front, front_down;
	/// <summary>
	/// Viewport positions of down, center, right and right_down: the front face's outline traced
	/// up, across and down.
	/// </summary>
	private Vector2[] edge = new Vector2[4];
	private Vector2[] dir = new Vector2[4];

	private Vector2[] edge_front = new Vector2[3];
	private Vector2[] dir_front = new Vector2[3];
	private System.Collections.Generic.List<Transform> listRenderer = new System.Collections.Generic.List<Transform>();
	private System.Collections.Generic.List<SeeThroughElt> listElement = new System.Collections.Generic.List<SeeThroughElt>();

	private bool inner;
	/// <summary>
	/// Number of child elements currently on screen, kept by AddVisible and RemoveVisible.
	/// </summary>
	private int cnt_visible;
	
	void Awake(){
		// Stays off until a child element first reports being visible, so no per-frame test runs
		// while nothing is on screen.
		enabled = false;
		foreach(Transform child in transform){
			_collect_renderer(child);
		}

		foreach(Transform trRenderer in listRenderer){
			SeeThroughElt elt = trRenderer.gameObject.AddComponent<SeeThroughElt>();
			elt.owner = this;
			listElement.Add(elt);
		}
	}

	void _collect_renderer(Transform parent){
		// Only objects with both a Renderer and a MeshFilter get an element; the walk still
		// descends into every child.
		if(parent.GetComponent<Renderer>() && parent.GetComponent<MeshFilter>()){
			listRenderer.Add(parent);
		}

		foreach(Transform tr in parent){
			_collect_renderer(tr);
		}
	}

	void Start () {
		// Corners are fixed in world space here once, from the transform as it is at Start.
		down = transform.position;
		center = transform.TransformPoint(new Vector3(0.0f, size.y, 0.0f));
		right = transform.TransformPoint(new Vector3(size.x, size.y, 0.0f));
		front = transform.TransformPoint(new Vector3(0.0f, size.y, size.z));
		right_down = transform.TransformPoint(new Vector3(size.x, 0.0f, 0.0f));
		front_down = transform.TransformPoint(new Vector3(0.0f, 0.0f, size.z));
	}
	
	void Update () {
		// viewport point 구하기
		edge[0] = Camera.main.WorldToViewportPoint(down);
		edge[1] = Camera.main.WorldToViewportPoint(center);
		edge[2] = Camera.main.WorldToViewportPoint(right);
		edge[3] = Camera.main.WorldToViewportPoint(right_down);

		// 비교 방향
		for ( int i = 0; i < 3; ++i )
		{
			// dir[0] runs from down to center, dir[1] from center to right, and dir[2] from right
			// to right_down.
			dir[i] = edge[i+1] - edge[i];
		}

		if ( check_bottom )
			dir[3] = edge[0] - edge[3];

		// 앞뒤를 체크해야 한다면
		if ( use_z ) {
			edge_front[0] = Camera.main.WorldToViewportPoint(front);
			edge_front[1] = Camera.main.WorldToViewportPoint(front_down);

			dir_front[0] = edge_front[0] - edge[1];
			dir_front[1] = edge_front[1] - edge_front[0];
			dir_front[2] = edge[0] - edge_front[1];
		}

		bool innerTo = false;

  		if(World.mainHero && _IsInner(World.mainHero.transform.localPosition))
      		innerTo = true;
      	else if(World.single){			
			foreach(UnitBattle builder in World.single.listEnemyZone){
				if(_IsInner(builder.transform.localPosition)){
				  innerTo = true;
				  break;
				}
			}
		}

		_SetInner(innerTo);
	}

	/// <summary>
	/// Projects the target and checks, using the z of 2D cross products, that it lies on the same
	/// side of every outline edge; the Vector2 assignment drops the viewport depth. With down
	/// (0,0), center (0,1), right (1,1), right_down (1,0) and target (0.5,0.5), all three crosses
	/// are -0.5, so the target is inside. Either all-positive or all-negative passes, so edge
	/// winding does not matter, and a zero counts as outside.
	/// </summary>
	bool _IsInner(Vector3 pos){
		Vector2 target = Camera.main.WorldToViewportPoint(pos);		
		
		float dot1 = Vector3.Cross(dir[0], target - edge[0]).z;
    	float dot2 = Vector3.Cross(dir[1], target - edge[1]).z;            
    	float dot3 = Vector3.Cross(dir[2], target - edge[2]).z;
		float dot4 = check_bottom? Vector3.Cross(dir[3], target - edge[3]).z : dot3;

    	if (dot1 > 0.0f && dot2 > 0.0f && dot3 > 0.0f && dot4 > 0.0f
      		|| dot1 < 0.0f && dot2 < 0.0f && dot3 < 0.0f && dot4 < 0.0f) {						
			return true;
		}

    	// z 체크가 쓰여 x, y에서 통과라면 z 체크
    	if ( use_z ) {            
      		// Side face: center to front, front to front_down, front_down back to down, with dot1
      		// (down to center) closing it.
      		float dot5 = Vector3.Cross(dir_front[0], target - edge[1]).z;
      		float dot6 = Vector3.Cross(dir_front[1], target - edge_front[0]).z;
      		float dot7 = check_bottom? Vector3.Cross(dir_front[2], target - edge_front[1]).z : dot6;
			
			if (dot1 > 0.0f && dot5 > 0.0f && dot6 > 0.0f && dot7 > 0.0f
        		|| dot1 < 0.0f && dot5 < 0.0f && dot6 < 0.0f && dot7 < 0.0f) {						
				return true;
			}
		}

		return false;
	}

	void _SetInner(bool innerTo){		
		// Only a change is pushed to the elements.
		if(inner == innerTo) return;

		inner = innerTo;

		foreach(SeeThroughElt elt in listElement){
			elt.SetInner(inner);
		}
	}

	public void AddVisible(){
		if(cnt_visible == 0){
			enabled = true;
		}
		cnt_visible++;
	}

	public void RemoveVisible(){
		// Update stops once the component is disabled, so when the last element goes off screen
		// the elements are first forced back to their original shaders.
		if(cnt_visible == 1) {
			_SetInner(false);		// 꺼질 경우 강제로 원래머테리얼로 돌림.
			enabled = false;
		}
		cnt_visible--;
	}

	public void ShowGuideLine(){
		if(show_guide){
			LineRenderer line = GetComponent<LineRenderer>();
			if(!line){
				line = gameObject.AddComponent<LineRenderer>();
			} 
			// Five points close the front rectangle at the origin; with use_z, three more trace
			// the side face and return to the top-left corner.
			line.SetVertexCount(use_z? 8 : 5);
  			line.SetWidth(0.025f, 0.025f);
  			line.useWorldSpace = false;
         
      		Material mat = new Material (Shader.Find ("Field/SimpleColoring"));
      		line.sharedMaterial = mat;
      		line.sharedMaterial.color = Color.green;
			line.SetPosition(0, Vector3.zero);
			line.SetPosition(1, new Vector3(0.0f, size.y, 0.0f));
			line.SetPosition(2, new Vector3(size.x, size.y, 0.0f));
			line.SetPosition(3, new Vector3(size.x, 0.0f, 0.0f));
			line.SetPosition(4, Vector3.zero);

			if(use_z){
				line.SetPosition(5, new Vector3(0.0f, 0.0f, size.z));
				line.SetPosition(6, new Vector3(0.0f, size.y, size.z));
				line.SetPosition(7, new Vector3(0.0f, size.y, 0.0f));

				// z - axis
				Vector3 x_axis = this.transform.TransformDirection(Vector3.right*size.x);
      			Vector3 z_axis = this.transform.TransformDirection(Vector3.forward*size.z);

      			// x축과 z축의 x성분이 같은 방향이면 배치가 어긋나게 된다.      
      			if(x_axis.x * z_axis.x > 0.0f) {
          			line.sharedMaterial.color = Color.red;
				}                  
			}        
		}else {
			LineRenderer line = GetComponent<LineRenderer>();
			if(line) DestroyImmediate(line);
		}
	}

}
