/*
 * Plays one-shot sound effects by lowercased name, from inspector clips or from "name:bundle"
 * strings whose clip is loaded from a bundle on each Get. Play is gated by the sound option and by
 * MusicContainer fades. CheckSamePlaying drops a repeat of the same name within GAP_SAME_PLAYING
 * seconds of unscaled time. In bundle mode, Start passes each sndCaching clip to Pool.Unlimited,
 * one per frame.
 */
using System.Collections.Generic;
using UnityEngine;
using IEnumerator = System.Collections.IEnumerator;

namespace ContainerSys
{
	public class SoundContainer : MonoBehaviour
	{
		// default sound volume
		private static float DEFAULT_SOUND_VOLUME = 0.37f;
		
		private static float GAP_SAME_PLAYING = 0.05f;
		
		public static SoundContainer single;
		
		public bool useBundle;
		
		public string[] sndBundle;
		
		public string[] sndCaching;
		
		public AudioClip[] audioBattle;
		
		public AudioClip[] audioVoice;
		
		public AudioClip[] audioVoiceMonster;
		
		public AudioClip[] audioUI;
		
		private Dictionary<string, KeyValuePair<string, string>> dicSndBundle = new Dictionary<string, KeyValuePair<string, string>>();
		
		private Dictionary<string, AudioClip> dicAudio = new Dictionary<string, AudioClip>();
		
		private Dictionary<string, float> dicPlaying = new Dictionary<string, float>();
		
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
				foreach (string entry in sndBundle) {
					string[] parts = entry.Split(separator);
					dicSndBundle.Add(parts[0].ToLower(), new KeyValuePair<string, string>(parts[1], parts[0]));
				}
			} else {
				foreach (AudioClip clip in audioBattle) {
					dicAudio.Add(clip.name.ToLower(), clip);
				}
				foreach (AudioClip clip in audioVoice) {
					dicAudio.Add(clip.name.ToLower(), clip);
				}
				foreach (AudioClip clip in audioVoiceMonster) {
					dicAudio.Add(clip.name.ToLower(), clip);
				}
				foreach (AudioClip clip in audioUI) {
					dicAudio.Add(clip.name.ToLower(), clip);
				}
			}
		}
		
		private IEnumerator Start()
		{
			if (!useBundle) {
				yield break;
			}
			
			foreach (string caching in sndCaching) {
				Pool.Unlimited(Get(caching));
				yield return null;
			}
		}
		
		public void PlayDelayed(string nameSnd, float delay)
		{
			StartCoroutine(_PlayDelayed(nameSnd, delay));
		}
		
		private IEnumerator _PlayDelayed(string nameSnd, float delay)
		{
			float start = Time.timeSinceLevelLoad;
			// Waits on scaled time since the level loaded, so a zero time scale holds the sound
			// back.
			while (Time.timeSinceLevelLoad < start + delay) {
				yield return null;
			}
			
			Play(nameSnd);
		}
		
		public void Play(string nameSnd)
		{
			Play(nameSnd, 1, false);
		}
		
		public bool Exist(string nameSnd)
		{
			if (useBundle) {
				return dicSndBundle.ContainsKey(nameSnd.ToLower());
			} else {
				return dicAudio.ContainsKey(nameSnd.ToLower());
			}
		}

		public AudioClip Get(string nameSnd)
		{
			if (useBundle) {
				KeyValuePair<string, string> entry;
				AssetBundle bundle;
				if (dicSndBundle.TryGetValue(nameSnd.ToLower(), out entry) && BundleHelper.m_dicBundle.TryGetValue(entry.Key, out bundle)) {
					// Unlike the music and animation paths, the asset name is used bare, with no
					// folder or extension added.
					AudioClip loaded = bundle.LoadAsset(entry.Value, typeof(AudioClip)) as AudioClip;
					return loaded;
				}
			} else {
				AudioClip clip;
				if (dicAudio.TryGetValue(nameSnd.ToLower(), out clip)) {
					return clip;
				}
			}
			
			Debug.LogError("can't found audio '" + nameSnd.ToLower() + "'");
			return null;
		}

		public void Play(string nameSnd, float volume, bool in_mute = false)
		{
			// in_mute lets a caller play through a music fade; the one-argument Play passes false.
			if (MusicContainer.single && MusicContainer.single.isFading && !in_mute)
				return;
			if (Info.optionInfo.Get(JOptionInfo.EOptionType.Sound) != 1)
				return;
			AudioClip clip = Get(nameSnd);
			if (clip != null) {
				// While time is paused, the scale is set to 1 around the play and restored to 0
				// afterwards.
				if (Time.timeScale == 0f) {
					Time.timeScale = 1f;
					if (!CheckSamePlaying(nameSnd)) {
						AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume * DEFAULT_SOUND_VOLUME);
					}
					Time.timeScale = 0f;
				} else {
					if (!CheckSamePlaying(nameSnd)) {
						AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume * DEFAULT_SOUND_VOLUME);
					}
				}
			}
		}
		
		private bool CheckSamePlaying(string nameSnd)
		{
			List<string> listRemove = new List<string>();
			foreach (KeyValuePair<string, float> pair in dicPlaying) {
				// Entries older than the gap are pruned first; e.g. "hit" played at 10.00 blocks
				// another "hit" at 10.03 but not one at 10.06, because 10.05 < 10.06 removes it.
				if (pair.Value + GAP_SAME_PLAYING < Time.unscaledTime) {
					listRemove.Add(pair.Key);
				}
			}
			
			foreach (string key in listRemove) {
				dicPlaying.Remove(key);
			}
			
			bool flag = dicPlaying.ContainsKey(nameSnd.ToLower());
			
			if (!flag) {
				// Only a sound that is allowed to play records its time, so a blocked repeat does
				// not extend the window.
				dicPlaying.Add(nameSnd.ToLower(), Time.unscaledTime);
			}
			
			return flag;
		}
	}
}
