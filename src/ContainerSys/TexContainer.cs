/*
 * Resolves textures and sprites by case-insensitive name, either from arrays assigned in the
 * inspector or from loaded asset bundles, through a singleton that survives scene loads. Awake
 * fills the lookup tables for the chosen mode. In bundle mode, each entry string "name:bundle"
 * maps the lowercased name to a bundle key and an asset name, and every request looks that bundle
 * up in BundleHelper.m_dicBundle. Otherwise assets are indexed by their lowercased object names.
 * In bundle mode Start then preloads the listed sprites over several frames. GetTex and GetSprite
 * log and return null when nothing resolves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ContainerSys;

#region Class
namespace ContainerSys
{
	public class TexContainer : MonoBehaviour
	{
		public static TexContainer	single;
#region Resource List
		/// <summary>
		/// Chooses which tables Awake fills; the other set stays empty, so every lookup branches on
		/// this same flag.
		/// </summary>
		public bool					useBundle;
		public string[]				texBundles;
		public string[]				spriteBundles;
		public SpriteAgent[]		spriteMetas;
		public string[]				spriteCaching;
		public Texture[]			texSkillIcon;
		public Texture[]			texEtc;
		public Texture[]			texSketchMap;
		public Sprite[]				spHeroIcon;
		public Sprite[]				spHeroRoundedIcon;
		public Sprite[]				spHeroCostumeIcon;
		public Sprite[]				spHeroFullImage;
		public Sprite[]				spMonIcon;
		public Sprite[]				spItemIcon;
		public Sprite[]				spEquipItemIcon;
		public Sprite[]				spMaterialItemIcon;
		public Sprite[]				spMagicIcon;
		public Sprite[]				spMap;
		public Sprite[]				spBackground;
		public Sprite[]				spRaidFullImage;
		public Sprite[]				spCostumeIcon;
		public Sprite[]				spTower;
		public Sprite[]				spEtc;
#endregion
		// Container
		Dictionary<string, KeyValuePair<string, string>>	dicTexBundle		= new Dictionary<string, KeyValuePair<string, string>>();
		/// <summary>
		/// Both bundle tables hold (bundle key, asset name as written); "Icon01:icons" becomes key
		/// "icon01" with Key "icons" and Value "Icon01".
		/// </summary>
		Dictionary<string, KeyValuePair<string, string>>	dicSpriteBundle		= new Dictionary<string, KeyValuePair<string, string>>();
		/// <summary>
		/// Slicing data keyed by the lowercased agent name; GetSprite uses it to build a sprite
		/// when a bundle holds only a texture.
		/// </summary>
		Dictionary<string, SpriteAgent>						dicSpriteMeta		= new Dictionary<string, SpriteAgent>();
		Dictionary<string, Texture>		dicTex		= new Dictionary<string, Texture>();
		Dictionary<string, Sprite>		dicSprite	= new Dictionary<string, Sprite>();

		void Awake()
		{
			if(single)
			{
				Destroy(gameObject);
				return;
			}

			single	= this;
			DontDestroyOnLoad(gameObject);

			if(useBundle)
			{
				char[]	seps	= { ':' };
				foreach(string val in texBundles)
				{
					// An entry must contain a colon; without one the split yields a single element
					// and indexing [1] throws.
					string[]	strName	= val.Split(seps);
					// Dictionary.Add throws on duplicates, so "Icon" and "icon" in the same list
					// collide after lowercasing.
					dicTexBundle.Add(strName[0].ToLower(), new KeyValuePair<string, string>(strName[1], strName[0]));
				}
				foreach(string val in spriteBundles)
				{
					string[]	strName	= val.Split(seps);
					dicSpriteBundle.Add(strName[0].ToLower(), new KeyValuePair<string, string>(strName[1], strName[0]));
				}
				foreach(SpriteAgent val in spriteMetas)
					dicSpriteMeta.Add(val.name.ToLower(), val);
			}
			else
			{
				// All sprite arrays share one table, so a name may appear only once across all of
				// them or Add throws.
				foreach(Texture val in texSkillIcon)		dicTex.Add(val.name.ToLower(), val);
				foreach(Texture val in texEtc)				dicTex.Add(val.name.ToLower(), val);
				foreach(Texture val in texSketchMap)		dicTex.Add(val.name.ToLower(), val);
				foreach(Sprite val in spHeroIcon)			dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spHeroRoundedIcon)	dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spHeroCostumeIcon)	dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spHeroFullImage)		dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spMonIcon)			dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spItemIcon)			dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spMagicIcon)			dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spEquipItemIcon)		dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spMaterialItemIcon)	dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spMap)				dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spEtc)				dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spBackground)			dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spRaidFullImage)		dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spCostumeIcon)		dicSprite.Add(val.name.ToLower(), val);
				foreach(Sprite val in spTower)				dicSprite.Add(val.name.ToLower(), val);
			}
		}

		IEnumerator Start()
		{
			if(!useBundle)	yield break;

			// Each listed name is resolved through GetSprite and passed to Pool.Unlimited, one per
			// frame, to spread the loading cost.
			foreach(string name in spriteCaching)
			{
				Pool.Unlimited(GetSprite(name));
				yield return null;
			}

			yield break;
		}

		public bool isExistTex(string str)
		{
			// Lowercased to match the keys built in Awake.
			if(useBundle)	return dicTexBundle.ContainsKey(str.ToLower());
			else			return	dicTex.ContainsKey(str.ToLower());
		}

		public bool isExistSprite(string str)
		{
			if(useBundle)	return dicSpriteBundle.ContainsKey(str.ToLower());
			else			return	dicSprite.ContainsKey(str.ToLower());
		}

		public Texture GetTex(string str)
		{
			if(useBundle)
			{
				KeyValuePair<string, string>	kVal;
				AssetBundle						bundle;
				// An unknown name or an unloaded bundle falls through to the shared not-found log
				// below.
				if(dicTexBundle.TryGetValue(str.ToLower(), out kVal))
				{
					if(BundleHelper.m_dicBundle.TryGetValue(kVal.Key, out bundle))
					{
						Object	obj	= bundle.LoadAsset(kVal.Value);
						if(obj)
						{
							Texture	retTexture	= null;
							// The checks compare exact types, so other Texture subclasses take the
							// error branch; a Sprite yields the texture it draws from.
							if(obj.GetType() == typeof(Texture))			retTexture	= obj as Texture;
							else if(obj.GetType() == typeof(Texture2D))		retTexture	= obj as Texture2D;
							else if(obj.GetType() == typeof(Sprite))		retTexture	= (obj as Sprite).texture;
							else	Debug.LogError("Invalide Type = " + obj.GetType().ToString());
												
							if(retTexture)	return retTexture;
						}
						else	Debug.LogError("Can not found " + kVal.Key + "/" + kVal.Value);
					}
				}
			}
			else
			{
				Texture	texRet;
				if(dicTex.TryGetValue(str.ToLower(), out texRet))
					return texRet;
			}

			Debug.Log("<color=#ff0000>can not found tex '" + str.ToLower() + "'</color>");
			return null;
		}

		public Sprite GetSprite(string str)
		{
			if(useBundle)
			{
				KeyValuePair<string, string>	kVal;
				string							strLow	= str.ToLower();
				AssetBundle						bundle;
				if(dicSpriteBundle.TryGetValue(strLow, out kVal))
				{
					if(BundleHelper.m_dicBundle.TryGetValue(kVal.Key, out bundle))
					{
						Object	obj	= bundle.LoadAsset(kVal.Value);
						if(obj)
						{
							// A Sprite asset is returned as is; a texture is returned only after
							// it is wrapped below.
							if(obj.GetType() == typeof(Sprite))
								return obj as Sprite;
							else if(obj.GetType() == typeof(Texture2D) || obj.GetType() == typeof(Texture))
							{	// Create Sprite
								SpriteAgent	agent;
								// A texture becomes a sprite only if slicing data exists under the
								// same lowercased name; otherwise the call ends in the not-found
								// log and returns null.
								if(dicSpriteMeta.TryGetValue(strLow, out agent))
								{
									// Each call creates a new Sprite, with 100 pixels per unit,
									// extrude 1, mesh type from agent.tight and the agent's
									// border, named with the caller's string in its original case.
									Sprite	retSprite	= Sprite.Create(obj as Texture2D, agent.rect, agent.pivot, 100, 1,
																		agent.tight ? SpriteMeshType.Tight : SpriteMeshType.FullRect,
																		agent.border);
									retSprite.name	= str;
									return retSprite;
								}
							}
							else
							{
								Debug.LogError("Invalide Type = " + obj.GetType().ToString());
							}
						}
						else	Debug.LogError("Can not found " + kVal.Key + "/" + kVal.Value);
					}
				}
			}
			else
			{
				Sprite	spRet;
				if(dicSprite.TryGetValue(str.ToLower(), out spRet))
					return spRet;
			}

			Debug.Log("<color=#ff0000>can not found sprite '" + str.ToLower() + "'</color>");
			return null;
		}

		/// <summary>
		/// Unloads every indexed asset with Resources.UnloadAsset; in bundle mode both tables are
		/// empty, so nothing happens. The dictionaries keep their entries afterwards.
		/// </summary>
		public void ReportNativeID()
		{
			foreach(KeyValuePair<string, Texture> kv in dicTex)
			{
				Texture	val	= kv.Value;
				Resources.UnloadAsset(val);
			}
			foreach(KeyValuePair<string, Sprite> kv in dicSprite)
			{
				Sprite	val	= kv.Value;
				Resources.UnloadAsset(val);
			}
		}
	}
}
#endregion
