/*
 * Serves parsed animation event scripts by name. Awake indexes the TextAssets from three inspector
 * arrays by lowercased name, and each one is parsed into an AniEvent only on its first
 * GetAniEvents request and then cached. Reload parses one script again and records its name, which
 * FlushReloaded hands out once. ClearEvents drops the cache so that later requests parse again.
 */
using UnityEngine;
using System.Collections.Generic;
using EventSys;

namespace ContainerSys
{
	public class EventContainer : MonoBehaviour
	{
		public static EventContainer single;

		public static List<string> cantFound = new List<string>();
		
		private string reloaded_name = string.Empty;
		
		private Dictionary<string, TextAsset> dicTA = new Dictionary<string, TextAsset>();
		
		private Dictionary<string, AniEvent> dicEvents = new Dictionary<string, AniEvent>();
		
		public TextAsset[] evtCommon;
		
		public TextAsset[] evtHero;
		
		public TextAsset[] evtMonster;
		
		private void Awake()
		{
			if (single) {
				Destroy(gameObject);
				return;
			}
			
			single = this;
			DontDestroyOnLoad(gameObject);
			
			foreach (TextAsset textAsset in evtCommon) {
				dicTA.Add(textAsset.name.ToLower(), textAsset);
			}
			
			foreach (TextAsset textAsset in evtHero) {
				dicTA.Add(textAsset.name.ToLower(), textAsset);
			}
			
			foreach (TextAsset textAsset in evtMonster) {
				dicTA.Add(textAsset.name.ToLower(), textAsset);
			}
		}
		
		public bool isExist(string name)
		{
			// True for any known script, whether it has been parsed yet or not.
			return dicEvents.ContainsKey(name.ToLower()) || dicTA.ContainsKey(name.ToLower());
		}
		
		public AniEvent GetAniEvents(string name)
		{
			name = name.ToLower();
			
			AniEvent aniEvent;
			if (dicEvents.TryGetValue(name, out aniEvent)) {
				return aniEvent;
			}
			
			TextAsset textAsset;
			if (!dicTA.TryGetValue(name, out textAsset)) {
				Debug.LogError("can not found Event '" + name + "'");
				// aniEvent is still null after the failed cache lookup, so callers get null.
				return aniEvent;
			}
			
			aniEvent = new AniEvent(textAsset.text);
			dicEvents.Add(name, aniEvent);
			return aniEvent;
		}
		
		public void Reload(string name)
		{
			TextAsset textAsset;
			// The name is used as given, while Awake stored the keys lowercased, so callers pass
			// the lowercased name.
			if (!dicTA.TryGetValue(name, out textAsset)) {
				return;
			}
			
			dicEvents.Remove(name);
			dicEvents.Add(name, new AniEvent(textAsset.text));
			reloaded_name = name;
			
			Debug.Log("Succeeded reload event '" + name + "'");
		}
		
		public string FlushReloaded()
		{
			if (reloaded_name == string.Empty) {
				return string.Empty;
			}
			
			string name = reloaded_name;
			reloaded_name = string.Empty;
			return name;
		}
		
		public void ClearEvents()
		{
			dicEvents.Clear();
		}
	}
}
