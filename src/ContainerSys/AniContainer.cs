/*
 * Maps animation names to clips from one of two sources chosen by useBundle. In bundle mode each
 * "name:bundle" string is indexed by its lowercased name, and the clip is loaded from that bundle
 * on every GetAnimation call. Otherwise the inspector clip arrays are indexed by lowercased clip
 * name. The first instance becomes the shared single and survives scene loads, and any later copy
 * destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using EventSys;

namespace ContainerSys
{
	public class AniContainer : MonoBehaviour
	{
		public static AniContainer single;
		
		private Dictionary<string, KeyValuePair<string, string>> dicAniBundle = new Dictionary<string, KeyValuePair<string, string>>();
		
		private Dictionary<string, AnimationClip> dicAni = new Dictionary<string, AnimationClip>();
		
		public bool useBundle;
		
		public string[] aniBundle;
		
		public AnimationClip[] aniHero;
		
		public AnimationClip[] aniMonster;
		
		private void Awake()
		{
			if (single) {
				Destroy(gameObject);
				return;
			}
			
			single = this;
			DontDestroyOnLoad(gameObject);
			
			if (useBundle) {
				char[] separator = new char[]{':'};
				foreach (string entry in aniBundle) {
					string[] parts = entry.Split(separator);
					dicAniBundle.Add(parts[0].ToLower(), new KeyValuePair<string, string>(parts[1], parts[0]));
				}
			} else {
				foreach (AnimationClip clip in aniHero) {
					dicAni.Add(clip.name.ToLower(), clip);
				}
				
				foreach (AnimationClip clip in aniMonster) {
					dicAni.Add(clip.name.ToLower(), clip);
				}
			}
		}
		
		public bool isExist(string str)
		{
			if (useBundle) {
				return dicAniBundle.ContainsKey(str.ToLower());
			} else {
				return dicAni.ContainsKey(str.ToLower());
			}
		}
		
		public AnimationClip GetAnimation(string str)
		{
			if (useBundle) {
				KeyValuePair<string, string> entry;
				AssetBundle bundle;
				if (dicAniBundle.TryGetValue(str.ToLower(), out entry) && BundleHelper.m_dicBundle.TryGetValue(entry.Key, out bundle)) {
					return bundle.LoadAsset("ani@"+ entry.Value + ".fbx", typeof(AnimationClip)) as AnimationClip;
				}
			} else {
				AnimationClip clip;
				if (dicAni.TryGetValue(str.ToLower(), out clip)) {
					return clip;
				}
			}
			
			Debug.LogError("can not found ani '" + str + "'");
			return null;
		}
	}
}
