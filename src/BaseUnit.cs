/*
 * Builds collision shapes from skeleton bones. BoundReal resolves a BoundInfo's bone names under a
 * root transform and bakes the root's x scale into the offsets and radius. On each call,
 * GetCapsule turns the bones' current poses into a world-space Capsule. Capsule keeps two end
 * points, their difference u and a radius; Slash keeps a point, a normalized axis, a forward
 * vector and a half-angle in degrees. Both draw outlines by adding points to Lines.single and
 * return early when it is null.
 */
using UnityEngine;

public class BoundReal
{
    public Transform tr; // tr_ex 가 지정되지 않았을 경우 tr_ex 의 값은 tr과 같다
    public Transform tr_ex;
    public bool zero_pos;
    public bool zero_pos_ex;
    public Vector3 pos;
    public Vector3 pos_ex;
    public float radius;
    public float last_time_hit = -1;

    //--------------------------------------------------------------------------------------------
    public BoundReal( Transform root, BoundInfo info ) //실제 BoundInfo들에 대한 정보를 모아둔 리스트를 받아서, 받은 데이터를 이용해 실제 변수들(tr_ex, tr, pos, pos_ex, radius, zero_pos, zero_pos_ex)에 대입해준다.
    {
        // The name "root" selects the root itself; any other name is searched below it. A missing
        // bone is logged, and construction continues anyway.
        tr = info.bone == "root" ? root : Any.FindDeep( root, info.bone );
        if( tr == null )
            Debug.LogError( "Can not found bound bone '" + info.bone + "'" );
        // info.bone_ex must be non-null because its Length is read. When it is empty, both capsule
        // ends are measured from the same bone.
        tr_ex = info.bone_ex.Length == 0 ? tr : (info.bone_ex == "root" ? root : Any.FindDeep( root, info.bone_ex ));
        if( tr_ex == null )
            Debug.LogError( "Can not found bound bone '" + info.bone_ex + "'" );

        // Only localScale.x is used, so parent scale and the y and z axes have no effect. For
        // example, a scale of 2 turns a radius of 0.3 into 0.6.
        float s = root.localScale.x;
        pos = info.pos * s;
        pos_ex = info.pos_ex * s;
        radius = info.radius * s;
        // These are exact-zero tests. They let GetCapsule skip the offset transform when an offset
        // is zero.
        zero_pos = pos.sqrMagnitude == 0;
        zero_pos_ex = pos_ex.sqrMagnitude == 0;
    }
    //--------------------------------------------------------------------------------------------
    public Capsule GetCapsule()
    {
        // TransformDirection applies the bone's rotation but not its scale, which is why the
        // constructor bakes in the root scale.
        Vector3 s = tr.position;
        if( !zero_pos )
            s += tr.TransformDirection( pos );
        Vector3 e = tr_ex.position;
        if( !zero_pos_ex )
            e += tr_ex.TransformDirection( pos_ex );

        return new Capsule( s, e, radius );
    }
    //--------------------------------------------------------------------------------------------
};

//------------------------------------------------------------------------------------------------
public class Capsule //캡슐
{
    public Vector3 s;
    public Vector3 e;
    /// <summary>
    /// u is set only by _init, so assigning s or e directly leaves it stale.
    /// </summary>
    public Vector3 u;
    public float r;

	//--------------------------------------------------------------------------------------------
    public Capsule( Vector3 sTo, Vector3 eTo, float rTo )
    {
        s = sTo;
        e = eTo;
        r = rTo;
		
		_init();
    }
    //--------------------------------------------------------------------------------------------
    public Capsule( Vector3 c, float rTo ) //c를 받아서 s와 e로 만든다.
    {
	    s = c;
        e = c;
		// The 0.02 spread along x gives the capsule a real axis, above Draw's 0.002 threshold. A
		// centre of (1,0,0) becomes the segment from (0.99,0,0) to (1.01,0,0).
		s.x -= 0.01f;
        e.x += 0.01f;
        r = rTo;
		
		_init();
    }

	//--------------------------------------------------------------------------------------------
	void _init()
	{
        u = e - s;
	}
	
    //--------------------------------------------------------------------------------------------
    public void Draw( string id, Color col, float width )
    {
        Lines lines = Lines.single;
        if( lines == null )
            return;

        // Camera.current is used only when it is the camera named "SceneCamera"; otherwise
        // Camera.main is used.
        Camera cam = Camera.current == null ? Camera.main : Camera.current.name == "SceneCamera" ? Camera.current : Camera.main;
        if( cam == null )
            return;

        // With an axis shorter than 0.002, the side lines and end rings are skipped and only the
        // two end caps are drawn.
        bool bLow = u.magnitude < 0.002f;
        Vector3 uN = u.normalized;
        var tc = cam.transform;
        var fs = tc.localPosition - s;
        var fe = tc.localPosition - e;
        // Crossing the axis with the direction to the camera gives a radius vector perpendicular
        // to both. The second cross product recomputes it from the offset point. dss is the same
        // construction on the opposite side.
        var tss = Vector3.Cross( u, fs ).normalized * r;
        tss = Vector3.Cross( u, tc.localPosition - (s + tss) ).normalized * r;
        var dss = Vector3.Cross( -u, fs ).normalized * r;
        dss = Vector3.Cross( -u, tc.localPosition - (s + dss) ).normalized * r;
        // es is perpendicular to the view direction and to the chord from tss to dss. It is
        // flipped against u so the cap at s bulges away from e.
        var es = Vector3.Cross( fs, dss - tss ).normalized * r;
        if( Vector3.Dot( es, u ) > 0 )
            es = -es;
        var tee = Vector3.Cross( u, fe ).normalized * r;
        tee = Vector3.Cross( u, tc.localPosition - (e + tee) ).normalized * r;
        var dee = Vector3.Cross( -u, fe ).normalized * r;
        dee = Vector3.Cross( -u, tc.localPosition - (e + dee) ).normalized * r;
        var ee = Vector3.Cross( fe, dee - tee ).normalized * r;
        // ee is flipped along u so the cap at e bulges away from s.
        if( Vector3.Dot( ee, u ) < 0 )
            ee = -ee;

		if( !bLow )
		{
	        lines.Lock( id + "CylinderL", col );
	        lines.Add( tss + s );
	        lines.Add( tee + e );
	        lines.Lock( id + "CylinderR", col );
	        lines.Add( dss + s );
	        lines.Add( dee + e );
	        lines.Lock( id + "CylinderID", col );
	        // Angles 0 through 360 give 361 points, so the ring's last point repeats its first.
	        for( int i=0 ; i<361 ; ++i )
	            lines.Add( s + Quaternion.AngleAxis( i, uN ) * tss );
	        lines.Lock( id + "CylinderIU", col );
	        for( int i=0 ; i<361 ; ++i )
	            lines.Add( e + Quaternion.AngleAxis( i, uN ) * tee );
		}
		
        lines.Lock( id + "CylinderOD", col );

        {
            float ang;
            Vector3 axis;
            float ang2;
            Vector3 axis2;
            // The cap is traced as two arcs, from tss to es and then from es to dss. There is one
            // point per whole degree of the truncated rotation angle, and the length is blended
            // linearly between the two vectors. The second loop runs to itb inclusive so it ends
            // on dss; for example, angles of 90 and 90 give 90 plus 91 points.
            Quaternion q = Quaternion.FromToRotation( tss, es );
            q.ToAngleAxis( out ang, out axis );
            q = Quaternion.FromToRotation( es, dss );
            q.ToAngleAxis( out ang2, out axis2 );
            int ita = (int)ang;
            int itb = (int)ang2;
            float len1 = tss.magnitude;
            float len = es.magnitude;
            float len2 = dss.magnitude;
            Vector3 dir = tss.normalized;
            for( int i=0 ; i<ita ; ++i )
            {
                float rate = (float)i / ita;
                float len3 = len1 * (1f-rate) + len * rate;
                lines.Add( s + Quaternion.AngleAxis( i, axis ) * dir * (len3) );
            }
            dir = es.normalized;
            for( int i=0 ; i<itb +1 ; ++i )
            {
                float rate = (float)i / (itb);
                float len3 = len * (1f-rate) + len2 * rate;
                lines.Add( s + Quaternion.AngleAxis( i, axis2 ) * dir * (len3) );
            }
        }
        lines.Lock( id + "CylinderOU", col );
        {
            float ang;
            Vector3 axis;
            float ang2;
            Vector3 axis2;
            // Repeats the same two-arc cap around e, using tee, ee and dee.
            Quaternion q = Quaternion.FromToRotation( tee, ee );
            q.ToAngleAxis( out ang, out axis );
            q = Quaternion.FromToRotation( ee, dee );
            q.ToAngleAxis( out ang2, out axis2 );
            int ita = (int)ang;
            int itb = (int)ang2;
            float len1 = tee.magnitude;
            float len = ee.magnitude;
            float len2 = dee.magnitude;
            Vector3 dir = tee.normalized;
            for( int i=0 ; i<ita ; ++i )
            {
                float rate = (float)i / ita;
                float len3 = len1 * (1f-rate) + len * rate;
                lines.Add( e + Quaternion.AngleAxis( i, axis ) * dir * (len3) );
            }
            dir = ee.normalized;
            for( int i=0 ; i<itb +1 ; ++i )
            {
                float rate = (float)i / (itb);
                float len3 = len * (1f-rate) + len2 * rate;
                lines.Add( e + Quaternion.AngleAxis( i, axis2 ) * dir * (len3) );
            }
        }

        lines.Unlock();
    }
};
//------------------------------------------------------------------------------------------------
public class Slash //슬래시
{
    public Vector3 p;
    public Vector3 u;
    public Vector3 dirF;
    public Vector3 dirL;
    public Vector3 dirR;
    public float a;
    public float d;

    //--------------------------------------------------------------------------------------------
    public Slash( Vector3 pTo, Vector3 uTo, Vector3 fTo, float aTo )
    {
        p = pTo;
        // Only the axis is normalized; dirF keeps its length as the reach d.
        u = uTo.normalized;
        dirF = fTo;
        a = aTo;
		
		_init();
    }
	//--------------------------------------------------------------------------------------------
	void _init()
	{
        d = dirF.magnitude;
        // dirL and dirR are dirF turned by -a and +a degrees about u.
        dirL = Quaternion.AngleAxis( -a, u ) * dirF;
        dirR = Quaternion.AngleAxis( a, u ) * dirF;
	}

    //--------------------------------------------------------------------------------------------
    public void Draw( string id, Color col, float width )
    {
        Lines lines = Lines.single;
        if( lines == null )
            return;

        // The points run from the tip of dirR, through p, to the tip of dirL. The arc then follows
        // from -ia to +ia in whole degrees, starting beside dirL. For example, a = 45.7 gives 91
        // arc points from -45 to 45.
        lines.Lock( id, col, width );
        lines.Add( p + dirR );
        lines.Add( p );
        lines.Add( p + dirL );
        int ia = (int)a;
        for( int i=-ia ; i<ia +1 ; ++i )
        {
            lines.Add( p + Quaternion.AngleAxis( i, u ) * dirF );
        }
    }
};
//------------------------------------------------------------------------------------------------
