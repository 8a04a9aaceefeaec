/*
 * Keeps one persistent instance that indexes the inspector-assigned textures, meshes, materials
 * and extern prefabs by lowercased name. It parses every text asset into an EffTemplate and spawns
 * live Effect objects, tracking each by an integer uid. Awake fills the lookup tables and then
 * parses, either at once or, in the Home scene, spread over frames by a coroutine. Add looks up a
 * template, creates the effect and stores it under the next uid, and the Remove methods destroy it
 * and drop the entry. After OnApplicationQuit, Add, PoolTextures and RemoveAll stop doing work.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace EffectSys
{
	public class EffManager : MonoBehaviour
	{
		public static List<string> cantFound = new List<string>();
		public static EffManager single;
		public bool useBundle;
		public string[] texBundles;
		public Texture[] tex;
		public GameObject[] prefab;
		public TextAsset[] tasHero;
		public TextAsset[] tasMonster;
		public TextAsset[] tasHit;
		public TextAsset[] tasUseful;
		public TextAsset[] tasGUI;
		public TextAsset[] tasEtc;
		public TextAsset[] tasEditor;
		public GameObject[] extern_eff;
		public Mesh[] mesh;
		public Material[] material;
		public GameObject effect;
		public Transform cam;
		public static bool active_evt = true;
		/// <summary>
		/// Maps a lowercased asset name to a pair of bundle key and original asset name, filled
		/// from texBundles in Awake.
		/// </summary>
		private Dictionary<string, KeyValuePair<string, string>> dicTexBundle = new Dictionary<string, KeyValuePair<string, string>>();
		/// <summary>
		/// Holds all template text assets in the order Awake appends them; Parse, ParseAsync and
		/// Reload read this list.
		/// </summary>
		private List<TextAsset> tas = new List<TextAsset>();
		/// <summary>
		/// Cleared in OnApplicationQuit so that spawning, pooling and RemoveAll stop while the
		/// application shuts down.
		/// </summary>
		private bool activated = true;
		private Dictionary<int, Effect> dicEff = new Dictionary<int, Effect>();
		private Dictionary<string, GameObject> dicExtern = new Dictionary<string, GameObject>();
		private Dictionary<string, Mesh> dicMesh = new Dictionary<string, Mesh>();
		private Dictionary<string, Texture> dicTex = new Dictionary<string, Texture>();
		private Dictionary<string, Material> dicMaterial = new Dictionary<string, Material>();
		private Dictionary<string, EffTemplate> dicTemplate = new Dictionary<string, EffTemplate>();
		/// <summary>
		/// Next uid to hand out. It advances only when Add actually creates an effect, so uids are
		/// not reused within a session.
		/// </summary>
		private int uidNext;
		[HideInInspector]
		public float progress;

		private void OnDestroy()
		{
		}
		private void Awake()
		{
			// A second manager destroys its own GameObject and returns before touching any table,
			// so the first instance stays the only one.
			if (single)
			{
				Destroy(base.gameObject);
				return;
			}
			single = this;
			DontDestroyOnLoad(base.gameObject);
			if (useBundle)
			{
				// Each texBundles entry has the form "asset:bundle". For example,
				// "Fire01:fxbundle" stores key "fire01" with the pair (fxbundle, Fire01). An entry
				// without a colon makes words[1] throw, and a duplicate name throws in
				// Dictionary.Add.
				char[] charSplit = new char[]
					{
						':'
					};
				string[] array = texBundles;
				for (int i = 0; i < array.Length; i++)
				{
					string keyvalue = array[i];
					string[] words = keyvalue.Split(charSplit);
					this.dicTexBundle.Add(words[0].ToLower(), new KeyValuePair<string, string>(words[1], words[0]));
				}
			}
			else
			{
				Texture[] array2 = tex;
				for (int j = 0; j < array2.Length; j++)
				{
					Texture t = array2[j];
					this.dicTex.Add(t.name.ToLower(), t);
				}
			}
			// Each table below is keyed by the lowercased asset name, so two assets whose names
			// differ only in case make Dictionary.Add throw.
			Mesh[] array3 = mesh;
			for (int k = 0; k < array3.Length; k++)
			{
				Mesh m = array3[k];
				this.dicMesh.Add(m.name.ToLower(), m);
			}
			GameObject[] array4 = extern_eff;
			for (int l = 0; l < array4.Length; l++)
			{
				GameObject go = array4[l];
				this.dicExtern.Add(go.name.ToLower(), go);
			}
			Material[] array5 = material;
			for (int n = 0; n < array5.Length; n++)
			{
				Material mtrl = array5[n];
				this.dicMaterial.Add(mtrl.name.ToLower(), mtrl);
			}
			// The groups are appended in this fixed order, with tasUseful ahead of tasHit, and
			// Reload takes the first asset whose lowercased name matches.
			TextAsset[] array6 = tasHero;
			for (int num = 0; num < array6.Length; num++)
			{
				TextAsset a = array6[num];
				this.tas.Add(a);
			}
			array6 = tasMonster;
			for (int num2 = 0; num2 < array6.Length; num2++)
			{
				TextAsset a2 = array6[num2];
				this.tas.Add(a2);
			}
			array6 = tasUseful;
			for (int num3 = 0; num3 < array6.Length; num3++)
			{
				TextAsset a3 = array6[num3];
				this.tas.Add(a3);
			}
			array6 = tasHit;
			for (int num4 = 0; num4 < array6.Length; num4++)
			{
				TextAsset a4 = array6[num4];
				this.tas.Add(a4);
			}
			array6 = tasGUI;
			for (int num5 = 0; num5 < array6.Length; num5++)
			{
				TextAsset a5 = array6[num5];
				this.tas.Add(a5);
			}
			array6 = tasEtc;
			for (int num6 = 0; num6 < array6.Length; num6++)
			{
				TextAsset a6 = array6[num6];
				this.tas.Add(a6);
			}
			array6 = tasEditor;
			for (int num7 = 0; num7 < array6.Length; num7++)
			{
				TextAsset a7 = array6[num7];
				this.tas.Add(a7);
			}
			// In the Home scene, parsing waits for loading and is spread over frames; in any other
			// scene, every template is parsed before Awake returns.
			if (SceneManager.GetActiveScene().name == "Home")
			{
				base.StartCoroutine(this.ParseAsync());
				return;
			}
			this.Parse();
		}

		/// <summary>
		/// Parses every text asset synchronously. Two assets with the same lowercased name make Add
		/// throw, which stops parsing.
		/// </summary>
		private void Parse()
		{
			foreach (TextAsset ta in this.tas)
			{
				this.dicTemplate.Add(ta.name.ToLower(), new EffTemplate(ta.name, ta.text));
			}
		}

		private IEnumerator ParseAsync()
		{
			// Waits while the loading page object exists, and then until the dictionary-loading
			// flag turns true, before parsing anything.
			while (PageLoading.obj)
			{
				yield return null;
			}
			while (!Info.dict_loading)
			{
				yield return null;
			}
			int sleep = 0;
			foreach (TextAsset ta in this.tas)
			{
				this.dicTemplate.Add(ta.name.ToLower(), new EffTemplate(ta.name, ta.text));
				// Tracks the fraction parsed so far; for example, 30 of 120 templates gives 0.25,
				// and the value reaches 1 after the last one.
				this.progress = (float)this.dicTemplate.Count / (float)this.tas.Count;
				sleep++;
				// Parses 12 templates per frame once the dictionary manager reports a complete
				// load and only 4 otherwise, yielding a frame after each batch.
				if (JDictSys.DictMgrUnity.single && JDictSys.DictMgrUnity.single.IsCompleteLoad())
				{
					if (sleep >= 12)
					{
						sleep = 0;
						yield return null;
					}
				}
				else
				{
					if (sleep >= 4)
					{
						sleep = 0;
						yield return null;
					}
				}
			}
			yield return null;
			// Runs only after every template is parsed, since PoolTextures needs its template to
			// be present in dicTemplate.
			this.PoolTextures("deathfire", false);
		}

		private void OnApplicationQuit()
		{
			this.activated = false;
		}
		public void SetCamera(string tag)
		{
			this.cam = GameObject.FindGameObjectWithTag(tag).transform;
		}
		public void SetCamera(Transform transCam)
		{

			this.cam = transCam;
		}
		/// <summary>
		/// The name must already be lowercase, because it is compared with lowercased template and
		/// asset names.
		/// </summary>
		public void Reload(string name)
		{
			// Keys are collected first and removed afterwards, because RemoveEff changes dicEff
			// and would invalidate the running enumerator.
			List<int> removeVec = new List<int>();
			using (Dictionary<int, Effect>.Enumerator enumerator = this.dicEff.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, Effect> pair = enumerator.Current;
					if (!(pair.Value.template.name.ToLower() != name))
					{
						removeVec.Add(pair.Key);
					}
				}
			}
			foreach (int key in removeVec)
			{
				this.RemoveEff(key);
			}
			// Live effects of this template are already destroyed here, even when an early return
			// below leaves the template unchanged.
			string sourceStr = null;
			for (int i = 0; i < this.tas.Count; i++)
			{
				if (this.tas[i].name.ToLower() == name)
				{
					sourceStr = this.tas[i].text;
					break;
				}
			}
			if (string.IsNullOrEmpty(sourceStr))
			{
				return;
			}
			// Only a template that was parsed before can be reloaded; an unknown name is not added
			// to dicTemplate.
			if (!this.dicTemplate.ContainsKey(name))
			{
				return;
			}
			this.dicTemplate.Remove(name);
			this.dicTemplate.Add(name, new EffTemplate(name, sourceStr));
			Debug.Log("Succeeded reload effect '" + name + "'");
		}
		public Texture GetTex(string str)
		{
			Texture texture = null;
			KeyValuePair<string, string> kv;
			
			// Names listed in texBundles are loaded from their bundle on every call. If that
			// bundle is not in BundleHelper.m_dicBundle, the method returns null without logging.
			if (this.dicTexBundle.TryGetValue(str.ToLower(), out kv))
			{
				AssetBundle bundle;
				if (BundleHelper.m_dicBundle.TryGetValue(kv.Key, out bundle))
				{
					Object texObj = bundle.LoadAsset(kv.Value);

					if (texObj)
					{
						// The type test is exact, so only Texture and Texture2D are accepted; any
						// other Texture subclass is logged and yields null.
						if (texObj.GetType() == typeof(Texture))
						{
							texture = (Texture)(texObj);

						}
						else if (texObj.GetType() == typeof(Texture2D))
						{
							texture = (Texture2D)(texObj);
						}
						else
						{
							Debug.LogError("Invalide Type = " + texObj.GetType());
						}
					}
				}
				
			}
			else
			{
				// Without a bundle entry, the lookup falls back to the textures indexed in Awake,
				// logging an error and returning null on a miss.
				if (!this.dicTex.TryGetValue(str, out texture))
				{
					Debug.LogError("can not found tex '" + str + "'");
				}
			}
			
			return texture;
		}
		public Mesh GetMesh(string str)
		{
			Mesh mesh = null;
			if (!this.dicMesh.TryGetValue(str, out mesh))
			{
				Debug.LogError("can not found mesh '" + str + "'");
			}
			return mesh;
		}
		/// <summary>
		/// Returns false after logging when the manager is shutting down or no template has the
		/// lowercased name; otherwise it forwards to the template's PoolTextures.
		/// </summary>
		public bool PoolTextures(string eff, bool onlyScene)
		{
			if (!this.activated)
			{
				Debug.LogError("Can not POOL effect texture");
				return false;
			}
			EffTemplate effTemplate;
			if (!this.dicTemplate.TryGetValue(eff.ToLower(), out effTemplate))
			{
				Debug.LogError("Can not found " + eff + " for POOL");
				return false;
			}
			effTemplate.PoolTextures(onlyScene);
			return true;
		}
		public Effect Add(string name, Vector3 pos)
		{
			return this.Add(name, null, pos);
		}
		public Effect Add(string name, Transform transUnit)
		{
			return this.Add(name, transUnit, Vector3.zero);
		}
		/// <summary>
		/// transUnit may be null, as in the position-only overload. The name is lowercased before
		/// the lookup.
		/// </summary>
		public Effect Add(string name, Transform transUnit, Vector3 pos)
		{
			if (!this.activated)
			{
				return null;
			}
			name = name.ToLower();
			EffTemplate effTemplate;
			if (!this.dicTemplate.TryGetValue(name, out effTemplate))
			{
				Debug.LogError("can not found '" + name + "' effect");
				return null;
			}
			Effect e = effTemplate.CreateEff(this.uidNext, transUnit, pos);
			if (e)
			{
				// When the unit carries a UnitBase, its smr is copied onto the new effect.
				if (transUnit)
				{
					UnitBase unit = transUnit.GetComponent<UnitBase>();
					if (unit != null)
					{
						e.smr = unit.smr;
					}
				}
				// The key is the same uidNext value that was passed to CreateEff.
				this.dicEff.Add(this.uidNext, e);
				this.uidNext++;
			}
			return e;
		}
		public bool Exist(int uid)
		{
			return this.dicEff.ContainsKey(uid);
		}
		public Effect Get(int uid)
		{
			Effect effect = null;
			this.dicEff.TryGetValue(uid, out effect);
			return effect;
		}
		/// <summary>
		/// Does nothing during shutdown. Keys are copied first so that RemoveEff can change dicEff
		/// while the removal loop runs.
		/// </summary>
		public void RemoveAll()
		{
			if (!this.activated)
			{
				return;
			}
			List<int> removeVec = new List<int>();
			foreach (KeyValuePair<int, Effect> k in this.dicEff)
			{
				removeVec.Add(k.Key);
			}
			foreach (int key in removeVec)
			{
				this.RemoveEff(key);
			}
			this.dicEff.Clear();
		}
		/// <summary>
		/// Destroys the effect's GameObject at once and forgets the uid; an unknown uid is ignored.
		/// </summary>
		public void RemoveEff(int uid)
		{
			Effect effect;
			if (!this.dicEff.TryGetValue(uid, out effect))
			{
				return;
			}
			Destroy(effect.gameObject);
			this.dicEff.Remove(uid);
		}
		public void RemoveEffNextFrame(int uid)
		{
			base.StartCoroutine(this._RemoveEffNextFrame(uid));
		}
		/// <summary>
		/// Waits until the end of the current frame, so other code running this frame can still
		/// reach the effect through Get.
		/// </summary>
		private IEnumerator _RemoveEffNextFrame(int uid)
		{
			yield return new WaitForEndOfFrame();
			this.RemoveEff(uid);
			yield break;
		}
		/// <summary>
		/// Calls the effect's DelayedDestroy before destroying its GameObject and releases the uid
		/// immediately; an unknown uid is ignored.
		/// </summary>
		public void RemoveEffDelayed(int uid)
		{
			Effect effect;
			if (!this.dicEff.TryGetValue(uid, out effect))
			{
				return;
			}
			effect.DelayedDestroy();
			Destroy(effect.gameObject);
			this.dicEff.Remove(uid);
		}
		/// <summary>
		/// The lookup is case-insensitive, and a missing template returns null without logging.
		/// </summary>
		public EffTemplate GetTemplate(string name)
		{
			EffTemplate result;
			if (!this.dicTemplate.TryGetValue(name.ToLower(), out result))
			{
				return null;
			}
			return result;
		}
		public Material GetMaterial(string name)
		{
			Material result;
			if (!this.dicMaterial.TryGetValue(name, out result))
			{
				return null;
			}
			return result;
		}
		public GameObject GetExtern(string name)
		{
			GameObject result;
			if (!this.dicExtern.TryGetValue(name, out result))
			{
				return null;
			}
			return result;
		}
	}
}
