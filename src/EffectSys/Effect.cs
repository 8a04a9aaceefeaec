using System.Collections.Generic;
using EventSys;
using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// A live effect: the root object EffTemplate.CreateEff instantiates from EffManager.effect.
	/// It owns the spawned elements (EffChild) and plays the template's animation tracks on them
	/// every frame: value tracks set position, scale, angle and the kept render values, Active
	/// tracks switch elements, and Event tracks run their keys (hit, audio, ...) through
	/// EventKey.Run on this effect's transform. When every track has ended and none loops, the
	/// effect removes itself from EffManager.
	/// </summary>
	public class Effect : Eff
	{
		[HideInInspector] public EffTemplate template;
		[HideInInspector] public string eff_name = string.Empty;
		/// <summary>Unit that made the effect (null for effects placed at a position).</summary>
		[HideInInspector] public Transform transUnit;
		/// <summary>Target the maker aimed at when the effect was made; "use_tar" hits only it.</summary>
		[HideInInspector] public Transform transTarget;
		/// <summary>Child "Starter" placed at the effect's position; elements without a parent sit under it.</summary>
		[HideInInspector] public Transform transStarter;
		/// <summary>Camera the billboards of this effect face instead of EffManager's one.</summary>
		[HideInInspector] public Transform custom_cam;
		[HideInInspector] public SkinnedMeshRenderer smr;
		/// <summary>Animation of the maker that made the effect (skill or attack step).</summary>
		[HideInInspector] public UnitBase.AniCat aniCreated = UnitBase.AniCat.None;
		/// <summary>Animation uid of the maker plus the make_eff index, to match consumed effects.</summary>
		[HideInInspector] public byte consume_uid;
		[HideInInspector] public bool is_loop;

		private List<EffAni> listAni = new List<EffAni>();
		private int[] idxEvent;
		private int[] cycleEvent;
		private Dictionary<string, EffChild> dicChild = new Dictionary<string, EffChild>();
		private List<EffChild> listChild = new List<EffChild>();
		private float elapsed;
		private float timeEnd;
		private bool attached;

		public void Init(int uidTo, Transform transUnitTo, Vector3 pos)
		{
			uid = uidTo;
			transUnit = transUnitTo;
			if (template != null)
			{
				eff_name = template.name;
			}
			// The root stays at the origin; the starter carries the effect's place (the unit's
			// position and facing, or pos), so callers move the effect through transStarter.
			GameObject starter = new GameObject("Starter");
			transStarter = starter.transform;
			transStarter.SetParent(transform, false);
			if (transUnit != null)
			{
				transStarter.position = transUnit.position + pos;
				transStarter.rotation = transUnit.rotation;
			}
			else
			{
				transStarter.position = pos;
			}
		}

		public void AddChild(EffChild child)
		{
			listChild.Add(child);
			string key = child.info.name.ToLower();
			if (key.Length > 0 && !dicChild.ContainsKey(key))
			{
				dicChild.Add(key, child);
			}
			if (child.info is EffParticle)
			{
				EffParticle p = (EffParticle)child.info;
				timeEnd = Mathf.Max(timeEnd, p.timeOffset + p.duration + p.life);
			}
		}

		public EffChild GetChild(string name)
		{
			EffChild child;
			if (dicChild.TryGetValue(name.ToLower(), out child) && child)
			{
				return child;
			}
			return null;
		}

		/// <summary>
		/// Takes the template's shared track list; keys are only read, never changed.
		/// </summary>
		public void Attach(ref List<EffAni> listAniTo)
		{
			listAni = listAniTo;
			idxEvent = new int[listAni.Count];
			cycleEvent = new int[listAni.Count];
			for (int i = 0; i < listAni.Count; i++)
			{
				EffAni ani = listAni[i];
				idxEvent[i] = -1;
				if (ani.loop)
				{
					is_loop = true;
				}
				if (ani.listKey.Count > 0)
				{
					timeEnd = Mathf.Max(timeEnd, ani.listKey[ani.listKey.Count - 1].time);
				}
			}
			// The first frame plays from time 0, after the maker has filled in aniCreated,
			// transTarget and consume_uid.
			elapsed = 0f;
			attached = true;
		}

		/// <summary>
		/// Called just before the effect is destroyed: elements with a delayed_remove time are
		/// left in the world and removed after that time.
		/// </summary>
		public void DelayedDestroy()
		{
			for (int i = listChild.Count - 1; i >= 0; i--)
			{
				EffChild child = listChild[i];
				if (!child || child.info.delayed_remove <= 0f)
				{
					continue;
				}
				child.transform.SetParent(null, true);
				Destroy(child.gameObject, child.info.delayed_remove);
				listChild.RemoveAt(i);
			}
		}

		void Update()
		{
			if (!attached)
			{
				return;
			}
			_play(elapsed);
			if (!attached)
			{
				return;
			}
			bool ignoreScale = template != null && template.ignoreTimeScale;
			if (is_loop || timeEnd <= 0f || elapsed < timeEnd)
			{
				elapsed += ignoreScale ? Time.unscaledDeltaTime : Time.deltaTime;
			}
			else
			{
				attached = false;
				if (EffManager.single && EffManager.single.Get(uid) == this)
				{
					EffManager.single.RemoveEff(uid);
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}

		void OnDestroy()
		{
			// Elements parented to the unit are not below this object, so they go with it here.
			foreach (EffChild child in listChild)
			{
				if (child)
				{
					Destroy(child.gameObject);
				}
			}
			listChild.Clear();
			dicChild.Clear();
		}

		private void _play(float time)
		{
			for (int i = 0; i < listAni.Count; i++)
			{
				EffAni ani = listAni[i];
				if (ani.listKey.Count == 0)
				{
					continue;
				}
				float first = ani.listKey[0].time;
				float t = time;
				int cycle = 0;
				if (ani.loop && ani.loopLength > 0f && t > first)
				{
					cycle = (int)((t - first) / ani.loopLength);
					t = first + (t - first) - cycle * ani.loopLength;
				}
				if (ani.type == AniType.Event)
				{
					_run_events(i, ani, t, cycle);
					continue;
				}
				EffChild child = GetChild(ani.target);
				if (child == null)
				{
					continue;
				}
				if (ani.type == AniType.Active)
				{
					_set_active(child, ani, t);
					continue;
				}
				if (t < first)
				{
					continue;
				}
				_apply(child, ani.type, _evaluate(ani, t));
			}
		}

		private void _run_events(int idx, EffAni ani, float t, int cycle)
		{
			if (cycle != cycleEvent[idx])
			{
				// A new loop cycle runs the keys of the finished cycle that were not reached yet,
				// then starts over.
				_run_events_to(idx, ani, float.MaxValue);
				cycleEvent[idx] = cycle;
				idxEvent[idx] = -1;
			}
			_run_events_to(idx, ani, t);
		}

		private void _run_events_to(int idx, EffAni ani, float t)
		{
			int i = idxEvent[idx] + 1;
			while (i < ani.listKey.Count && ani.listKey[i].time <= t)
			{
				idxEvent[idx] = i;
				EventKey key = ani.listKey[i];
				Hit.Begin(this, key);
				key.Run(transform, null);
				if (!this || !attached)
				{
					return;
				}
				i++;
			}
		}

		private void _set_active(EffChild child, EffAni ani, float t)
		{
			EventKey last = null;
			foreach (EventKey key in ani.listKey)
			{
				if (key.time > t)
				{
					break;
				}
				last = key;
			}
			if (last == null)
			{
				return;
			}
			bool on = last.values.Length > 0 && last.values[0] != 0f;
			if (child.gameObject.activeSelf == on)
			{
				return;
			}
			if (on && child.info.set_pos_on_active && transUnit != null)
			{
				child.transform.position = transUnit.position + child.info.pos;
			}
			child.gameObject.SetActive(on);
		}

		private float[] _evaluate(EffAni ani, float t)
		{
			List<EventKey> keys = ani.listKey;
			int n = keys.Count;
			if (t >= keys[n - 1].time || n == 1)
			{
				return keys[n - 1].values;
			}
			int k = 0;
			while (k < n - 2 && keys[k + 1].time <= t)
			{
				k++;
			}
			EventKey k0 = keys[k];
			EventKey k1 = keys[k + 1];
			float span = k1.time - k0.time;
			float r = span > 0f ? Mathf.Clamp01((t - k0.time) / span) : 1f;
			r = Curve(k0.alg, r);
			int len = Mathf.Min(k0.values.Length, k1.values.Length);
			float[] v = new float[len];
			for (int j = 0; j < len; j++)
			{
				v[j] = k0.values[j] + (k1.values[j] - k0.values[j]) * r;
			}
			return v;
		}

		/// <summary>
		/// Shape of a key segment from 0 to 1: lin straight, inc speeds up, dec slows down, bnc goes
		/// out and back, set holds the first key, dex/dexa are the steep ease-out and ease-in.
		/// </summary>
		public static float Curve(Alg alg, float r)
		{
			switch (alg)
			{
			case Alg.Inc: return 1f - Mathf.Cos(r * Mathf.PI * 0.5f);
			case Alg.Dec: return Mathf.Sin(r * Mathf.PI * 0.5f);
			case Alg.Bnc: return Mathf.Sin(r * Mathf.PI);
			case Alg.Set: return 0f;
			case Alg.Dex: return 1f - (1f - r) * (1f - r) * (1f - r) * (1f - r);
			case Alg.DexA: return r * r * r * r;
			}
			return r;
		}

		private void _apply(EffChild child, AniType type, float[] v)
		{
			Transform t = child.transform;
			Vector3 p;
			switch (type)
			{
			case AniType.Pos: t.localPosition = new Vector3(v[0], v[1], v[2]); break;
			case AniType.PosX: p = t.localPosition; p.x = v[0]; t.localPosition = p; break;
			case AniType.PosY: p = t.localPosition; p.y = v[0]; t.localPosition = p; break;
			case AniType.PosZ: p = t.localPosition; p.z = v[0]; t.localPosition = p; break;
			case AniType.Scale: t.localScale = new Vector3(v[0], v[1], v[2]); break;
			case AniType.ScaleX: p = t.localScale; p.x = v[0]; t.localScale = p; break;
			case AniType.ScaleY: p = t.localScale; p.y = v[0]; t.localScale = p; break;
			case AniType.ScaleZ: p = t.localScale; p.z = v[0]; t.localScale = p; break;
			case AniType.Rot:
				Vector3 axis = new Vector3(v[0], v[1], v[2]);
				if (axis.sqrMagnitude > 0f)
				{
					t.localRotation = Quaternion.AngleAxis(v[3], axis.normalized);
				}
				break;
			case AniType.Euler: t.localEulerAngles = new Vector3(v[0], v[1], v[2]); break;
			case AniType.Rate: child.rate = v[0]; break;
			case AniType.Arrive: child.arrive = v[0]; break;
			case AniType.Alpha: child.alpha = v[0]; child.color.a = v[0]; break;
			case AniType.UV: child.uv = new Vector2(v[0], v[1]); break;
			case AniType.TexScale: child.texScale = new Vector2(v[0], v[1]); break;
			case AniType.TexOffset: child.texOffset = new Vector2(v[0], v[1]); break;
			}
		}
	}
}
