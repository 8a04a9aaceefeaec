/*
 * Drives a map camera between a wide view and close-ups of zones. Awake gathers the zone
 * transforms and their mesh buttons for the current zone type and records the wide pose.
 * ChangeZone stores the current pose as the start and picks a target, then Update eases toward it
 * over unscaled time. Once the camera is back in the wide view, Update sways it slowly forward and
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraZone : MonoBehaviour
{
	public float	yZoom = 2f;
	public float	zZoom;
	public float	rotX = 51;
	
	Clouds	clouds;
	CanvasGroup	placeName;
	List<Transform>	listZone = new List<Transform>();
	List<GameObject> listObjChapter = new List<GameObject>();
	
	Vector3	posWide, posDeep;
	Quaternion	qWide;

	public float breathWide = 0.2f;
	
	[HideInInspector]
	public bool	isSceneOut = true;
	int		selectedChapterID;
	
	Vector3 posStart;
	Quaternion	qStart;
	float	rateZoom;
	float	rateBreath;
	bool	isFastMove;
 
	void Awake()
	{
		clouds = GameObject.Find( "Cloud" ).GetComponent<Clouds>();
		placeName = GameObject.Find( "PlaceName" ).GetComponent<CanvasGroup>();
		
		// Zones are collected as Chapter_1, Chapter_2 ... (or Raid_N) until a name is missing, so
		// list index i holds zone i+1.
		GameObject parent = GameObject.Find( "Zone" );
		Smart.BeginSearch( parent.transform );

		switch( Info.zoneType )
		{
		case Info.EZoneType.eDun:
			for( int i=1; i<=Info.Dungeon.m_sMaxChapterID; ++i )
			{
				string name = "Chapter_" + i.ToString();
				Transform child = Smart.CHILD(name);
				if( child == null )
					break;
				listZone.Add( child );

				if (child.FindChild ("mesh") != null) {
					GameObject chapterBtn = child.FindChild ("mesh").gameObject;
					listObjChapter.Add (chapterBtn);
				}
			}
			break;
		case Info.EZoneType.eAbyss:
			Transform tower = Smart.CHILD( "Abyss" );
			listZone.Add( tower );
			break;
		case Info.EZoneType.eRaid:
			for( int i = 1; i <= Info.Raid.m_sMaxGuildRaidID; ++i )
			{
				string name = "Raid_" + i.ToString();
				Transform child = Smart.CHILD( name );
				if( child == null )
					break;
				listZone.Add( child );
				if( child.FindChild( "mesh" ) != null )
				{
					GameObject chapterBtn = child.FindChild( "mesh" ).gameObject;
					listObjChapter.Add( chapterBtn );
				}
			}
			break;
		}
	
		posWide = transform.localPosition;
		qWide = transform.localRotation;
		// The breathing end point lies breathWide units ahead along the camera's own forward
		// direction.
		posDeep = posWide + qWide * Vector3.forward * breathWide;
	}
	
	public void ChangeZone( int chapterID )
	{
		// Moving straight from one zone to another doubles the speed and leaves the place name
		// alpha untouched.
		isFastMove = chapterID > 0 && selectedChapterID > 0;
			
		rateZoom = 0f;
		rateBreath = 0f;
		
		selectedChapterID = chapterID;
		posStart = transform.localPosition;
		qStart = transform.localRotation;
		 
	    if (selectedChapterID > 0)
	        clouds.FadeOut ();
	    else
	        clouds.FadeIn ();
		
		isSceneOut = selectedChapterID <= 0;
		
		ActiveChapterZone();
	}

	/// <summary>
	/// Zone buttons are shown only in the wide view.
	/// </summary>
	void ActiveChapterZone()
	{
		bool isActive = selectedChapterID <= 0;

		foreach (GameObject obj in listObjChapter)
			obj.SetActive (isActive);
	}

	public void ShowArrow( int chapterID, TraceWorldPos zoneArrow )
	{
		zoneArrow.gameObject.SetActive(false);

		for( int i=0; i<listZone.Count; ++i )
		{
			// A zone without a "mesh" child is skipped. The arrow shows only for zone i+1 == chapterID.
			Transform mesh = listZone[ i ].FindChild( "mesh" );
			if( mesh == null )
				continue;
			AdventurePoint point = mesh.GetComponent<AdventurePoint>();
			if( point == null )
				continue;

			if( i + 1 == chapterID )
			{
				zoneArrow.gameObject.SetActive(true);
				zoneArrow.SetTarget( point.transform.position );
			}
		}
	}
	
	void Update ()
	{
		// Unscaled time keeps the camera moving when the time scale is zero.
		float deltaTime = Time.unscaledDeltaTime;
		
		// Breathing runs at 0.3 speed, and rateBreath wraps at 2, which is one full out-and-back
		// cosine cycle, so a cycle takes about 6.7 seconds.
		if( selectedChapterID <= 0 && rateZoom >= 1f )
		{
			deltaTime *= 0.3f;
			rateBreath += deltaTime;
			if( rateBreath > 2f )
				rateBreath-=2;
			float rate = 0.5f - Mathf.Cos(rateBreath*Mathf.PI)*0.5f;
			transform.localPosition = Vector3.Lerp( posWide, posDeep, rate );
		}
		else
		{
			if( isFastMove )
				deltaTime *= 2;
			// rateZoom reaches 1 after one second, or after half a second on a fast move.
			rateZoom = Mathf.Min( 1f, rateZoom + deltaTime );
			
			Vector3 posEnd;
			Quaternion	qEnd;
			if( selectedChapterID <= 0 )
			{
				posEnd = posWide;
				qEnd = qWide;
			}
			else
			{
				// Chapter ids are 1-based into listZone; the camera sits yZoom above the zone and
				// zZoom along z from it, tilted rotX degrees about x.
				Transform point = listZone[ selectedChapterID - 1 ];
				posEnd = point.localPosition + new Vector3( 0, yZoom, zZoom );
				qEnd = point.localRotation * Quaternion.Euler(rotX, 0, 0);
			}
			
			// (0, 1)
			float rate = rateZoom;
			// At rateZoom 0.5 the ease-in curve gives 1-cos(45°) ≈ 0.29 and the ease-in-out curve
			// gives 0.5.
			if( PageChangeScene.obj )
				rate = 1f - Mathf.Cos(rate*Mathf.PI*0.5f);
			else
				rate = 0.5f - Mathf.Cos(rate*Mathf.PI)*0.5f;
			transform.localPosition = Vector3.Lerp( posStart, posEnd, rate );
			transform.localRotation = Quaternion.Lerp( qStart, qEnd, rate );
			
			if( !isFastMove )
			{
				// The place name fades in on the way back to the wide view and fades out when
				// zooming in.
				float alphaRate = selectedChapterID <= 0 ? rate : 1f-rate;
				placeName.alpha = Mathf.Clamp01( alphaRate );
			}
		}
	}
	
	public float GetRateZoom()
	{
		return rateZoom;
	}
	public List<Transform> GetListZone()
	{
		return listZone;
	}
}
