/*
 * Animates a temporary clone of a battle unit. During the timeLength window the clone slides by a
 * decaying push. A real clone is held to the owner's road, and past half the window it carries the
 * owner with it and teleports the camera once; when the window ends it re-enables the owner's
 * renderer. A non-real clone then swells and flattens, spawns a vanishing effect and shrinks to
 * nothing. SetTime must run before Start for the named effect to be attached, and OnDestroy
 * removes that effect along with the mesh and materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EffectSys;
using EffManager = EffectSys.EffManager;
using JUtil = UtilSys.JUtil;

public class UnitClonedRich : MonoBehaviour
{
	// @public
	[HideInInspector]	public Vector2 push;
	[HideInInspector]	public UnitBattle owner;
	[HideInInspector]	public bool real;
	[HideInInspector]	public bool fake_tar;

	// @private
	private float timeToStart;
	private bool onetime_event;
	private bool effect;
	private float timeLength = 0.5f;
	private int idEff = -1;
	
	void Start () 
	{
		timeToStart = Time.timeSinceLevelLoad;
		// @clone 의 생성 (real) 및 사망 (!real) 애니메이션을 다르게 만들자!
		if(!real) timeLength += UnityEngine.Random.Range(0f, 0.5f);
		// @effect 붙이기!
		if(effect)
		{
			JUtil.InitTransform(new GameObject("Effect"){transform = {parent = base.transform}}.transform);
			EffectSys.Effect eff = EffectSys.EffManager.single.Add("richmond_aggro", base.transform);
			if(eff) idEff = eff.uid;
		}
	}
	public void SetTime(float length)
	{
		effect = true;
		timeLength = length;
	}
	void OnDestroy()
	{
		MeshRenderer rend = base.GetComponent<MeshRenderer>();
		foreach(Material mat in rend.sharedMaterials) DestroyImmediate(mat);
		rend.sharedMaterial = null;
		rend.sharedMaterials = new Material[0];
		
		MeshFilter meshFilter = base.GetComponent<MeshFilter>();
		DestroyImmediate(meshFilter.sharedMesh);
		meshFilter.sharedMesh = null;
		
		// @effect 제거하기!
		if(idEff > -1)
			EffectSys.EffManager.single.RemoveEff(idEff);
	}
	void Update()
	{
		float dif = Time.timeSinceLevelLoad - timeToStart;
		if(dif < timeLength)
		{
			// @push 관련!
			Vector2 pushResist = Time.deltaTime * 10f * push;
			push -= pushResist;
			Vector3 xzWorld = base.transform.localPosition;
			xzWorld.x += pushResist.x;
			xzWorld.z += pushResist.y;
			// @real & push + 장애물 출력
			if(real && owner.grid.CheckAtRoad(owner.zone, new Vector2(xzWorld.x, xzWorld.z), owner.radiusRoad, out pushResist))
			{
				xzWorld.x += pushResist.x;
				xzWorld.z += pushResist.y;
			}

			base.transform.localPosition = owner.grid.GetVector3(xzWorld);
			if(real && dif > timeLength * 0.5f)
			{
				if(!onetime_event)
				{
					onetime_event = true;
					World.cam.TeleportTarget(owner.transform);
				}
				owner.transform.localPosition = base.transform.localPosition;
				owner.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			}
			
			if(fake_tar) _set_fake_pos(base.transform);
		}
		else
		{
			if(real)
			{
				owner.smr.enabled = true;
				
				Destroy(gameObject);
			}
			else
			{
				// From here dif counts seconds since the window ended.
				dif -= timeLength;
				
				const float timeWhole = 0.4f;
				if(dif > 0.2f && !onetime_event)
				{
					onetime_event = true;
					EffectSys.EffManager.single.Add("vanishing_dark_free", base.transform.localPosition);
				}
				
				// Example: at 0.2 s, normalF is 0.5 and scale = 1 - cos(π/4) ≈ 0.29, giving x/y ≈
				// 1.15 and z ≈ 0.71. From normalF 1, x/y hold at 1.5 and z floors at 0.02. Past
				// 1.3, x/y fall to 0 at normalF 2.05, which is 0.82 s after the window.
				float normalF = dif/timeWhole;
				float sinTime = Mathf.Min(1f, normalF);
				float scale = 1f - Mathf.Cos(sinTime * Mathf.PI * 0.5f);
				
				float scaleTotal = 1f;
				if(normalF > 1.3f) scaleTotal = Mathf.Max(0f, 1.5f-(normalF-1.3f)*2f);
				else scaleTotal = 1f+scale*0.5f;
				
				base.transform.localScale = new Vector3(scaleTotal, scaleTotal, Mathf.Max(0.02f, 1f-scale));
				if(scaleTotal==0f)
				{
					if(fake_tar) _set_fake_pos(null);
					Destroy(gameObject);
				}
			}
		}
	}
	/// <summary>
	/// Points fake_pos of every unit on the owner's team at tr, with null clearing it; skipped
	/// without an owner or world, or on a for_raid grid.
	/// </summary>
	private void _set_fake_pos(Transform tr)
	{
		if(!owner || !World.single) return;
		// @JWorld 에서만 처리하자
		if(World.grid && World.grid.for_raid) return;
		// @애들은 팀별로 필터 적용하자
		List<UnitBattle> l  = owner.friendly ? World.single.listFriendly : World.single.listEnemy;
		foreach(UnitBattle unit in l)
			unit.fake_pos = tr;
	}
}
