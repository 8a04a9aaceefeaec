/*
 * Plays one background track at a time through this object's AudioSource, looked up by lowercased
 * name either in inspector clips or in asset bundles listed as "name:bundle" strings. now and prev
 * hold the current and previous track names so PlayReturn can switch back, and the music option
 * gates every start. Two coroutines change the volume over time: isFading blocks overlapping fades
 * and, through SoundContainer.Play, mutes sound effects, while stopFading lets outside code end a
 * fade early.
 */
using UnityEngine;
using System.Collections.Generic;
using IEnumerator = System.Collections.IEnumerator;

namespace ContainerSys
{
	public class MusicContainer : MonoBehaviour
	{
		public static float DEFAULT_MUSIC_VOLUME = 1.2f;
		
		public bool useBundle;
		
		public string[] musicBundle;
		
		private Dictionary<string, KeyValuePair<string, string>> dicMusicBundle = new Dictionary<string, KeyValuePair<string, string>>();
		
		private Dictionary<string, AudioClip> dicMusic = new Dictionary<string, AudioClip>();
		
		public AudioClip[] musics;
		
		public string now = string.Empty;
		
		public string prev = string.Empty;
		
		public static MusicContainer single;
		
		[HideInInspector]
		public bool isFading;
		
		[HideInInspector]
		public bool stopFading;
		
		private Coroutine coroutineFadeInOrOut;
		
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
				foreach (string entry in musicBundle) {
					string[] parts = entry.Split(separator);
					dicMusicBundle.Add(parts[0].ToLower(), new KeyValuePair<string, string>(parts[1], parts[0]));
				}
			} else {
				foreach (AudioClip clip in musics) {
					dicMusic.Add(clip.name.ToLower(), clip);
				}
			}
			
			GetComponent<AudioSource>().volume = DEFAULT_MUSIC_VOLUME;
			GetComponent<AudioSource>().loop = true;

			// A name set on now in the inspector starts playing at startup without becoming prev.
			if (!string.IsNullOrEmpty(now)) {
				_play(now);
			}
		}
		
		public float GetPos()
		{
			return GetComponent<AudioSource>().time;
		}
		
		public void Stop()
		{
			now = string.Empty;
			GetComponent<AudioSource>().Stop();
		}
		
		public void Play(string nameMusic)
		{
			Play(nameMusic, true);
		}
		
		public AudioClip Get(string nameMusic)
		{
			if (useBundle) {
				KeyValuePair<string, string> entry;
				AssetBundle bundle;
				if (dicMusicBundle.TryGetValue(nameMusic.ToLower(), out entry) && BundleHelper.m_dicBundle.TryGetValue(entry.Key, out bundle)) {
					// The path uses the original-case name from the bundle string; e.g.
					// "Theme:music" loads "assets/music/Theme.mp3" from bundle "music".
					return bundle.LoadAsset("assets/music/" + entry.Value + ".mp3", typeof(AudioClip)) as AudioClip;
				}
				
				return null;
			} else {
				AudioClip clip;
				dicMusic.TryGetValue(nameMusic.ToLower(), out clip);
				return clip;
			}
		}
		
		public void Play(string nameMusic, bool loop)
		{
			string str_music = nameMusic.ToLower();
			// Asking again for the current track while it plays is ignored, so prev is not
			// overwritten with the same name.
			if (now == str_music && GetComponent<AudioSource>().isPlaying) {
				return;
			}
			
			prev = now;
			now = str_music;
			
			GetComponent<AudioSource>().loop = loop;
			
			_play(str_music);
		}
		
		private void _play(string music)
		{
			AudioClip clip = Get(music);
			if (clip) {
				// The clip is assigned even when the music option is off, so Recover can start it
				// later.
				GetComponent<AudioSource>().clip = clip;
				_audio_source_play();
			} else {
				Debug.LogError("Can not found music '" + music + "'");
			}
		}
		
		private void _audio_source_play()
		{
			if (Info.optionInfo.Get(JOptionInfo.EOptionType.Music) == 1) {
				GetComponent<AudioSource>().Play();
			}
		}
		
		public void PlayReturn()
		{
			// Play moves the current name into prev, so repeated calls toggle: with now "a" and
			// prev "b", PlayReturn makes now "b" and prev "a".
			Play(prev);
		}
		
		public void Recover()
		{
			if (Info.optionInfo.Get(JOptionInfo.EOptionType.Music) == 1) {
				// After Stop cleared now, the assigned clip's name is restored as current; the
				// source plays its assigned clip.
				if (now == string.Empty && GetComponent<AudioSource>().clip != null) {
					now = GetComponent<AudioSource>().clip.name.ToLower();
				}
				
				GetComponent<AudioSource>().Play();
			}
		}
		
		public void FadeMute(float timeMute, bool stopMusic = false)
		{
			if (isFading) {
				return;
			}
			
			stopFading = false;
			StartCoroutine(_FadeMute(timeMute, stopMusic));
		}
		
		private IEnumerator _FadeMute(float timeMute, bool stopMusic)
		{
			isFading = true;
			float timeToStart = Time.unscaledTime;
			float elapsed = Time.unscaledTime - timeToStart;
			// Timed on unscaled time. Over the first half second the volume falls from the default
			// to 0 (0.25 s gives 0.6), then it holds 0, and over the final half second it rises
			// back (timeMute 3 at 2.75 s gives 0.6).
			while (elapsed < timeMute && !stopFading) {
				elapsed = Time.unscaledTime - timeToStart;
				if (elapsed <= 0.5f) {
					GetComponent<AudioSource>().volume = (1 - elapsed * 2) * DEFAULT_MUSIC_VOLUME;
				} else if (elapsed > timeMute - 0.5f) {
					// isFading clears as the rise begins, so sound effects and a new fade are
					// allowed again during the last half second.
					isFading = false;
					GetComponent<AudioSource>().volume = (elapsed - timeMute + 0.5f) * 2 * DEFAULT_MUSIC_VOLUME;
				} else {
					if (GetComponent<AudioSource>().volume != 0) {
						// The volume check makes this run once, on the first frame of the silent
						// phase.
						if (stopMusic && GetComponent<AudioSource>().isPlaying) {
							now = string.Empty;
							GetComponent<AudioSource>().Stop();
						}
						GetComponent<AudioSource>().volume = 0;					
					}
				}
				yield return null;
			}
			
			GetComponent<AudioSource>().volume = DEFAULT_MUSIC_VOLUME;
			isFading = false;
	    }
		
		public void FadeInOrOut(float _fadeTime, bool _fadeIn, bool _ForcePlay = false, float _minVolume = 0.1f)
		{
			// With _ForcePlay, a stored fade is stopped and replaced. A FadeMute is never stored,
			// so it keeps running and, when no stored fade exists, still blocks this call through
			// isFading.
			if (_ForcePlay && coroutineFadeInOrOut != null) {
				StopCoroutine(coroutineFadeInOrOut);
				isFading = false;
			}
			
			if (isFading) {
				return;
			}
			
			isFading = true;
			stopFading = false;
			
			coroutineFadeInOrOut = StartCoroutine(_FadeInOrOut(_fadeTime, _fadeIn, _minVolume, Time.realtimeSinceStartup));
		}

		private IEnumerator _FadeInOrOut(float _fadeTime, bool _fadeIn, float _minVolume, float _startTime)
		{
			float elapsedTime = 0.0f;
			AudioSource srcAudio = GetComponent<AudioSource>();
			// Fade in goes down to _minVolume from default, fade out goes up to default from
			// _minVolume; the names run opposite to the volume change.
			float targetVolume = _fadeIn ? _minVolume : DEFAULT_MUSIC_VOLUME;

			while(elapsedTime < _fadeTime && !stopFading)
			{
				// Elapsed is clamped to _fadeTime, so the last step lands exactly on the target; a
				// zero _fadeTime skips the loop and leaves the volume unchanged.
				elapsedTime = Time.realtimeSinceStartup - _startTime;

				if (elapsedTime > _fadeTime)
				{ 
					elapsedTime = _fadeTime;
				}

				// Fading in over 2 s with min 0.1: at 1 s volume is halfway from 1.2 to 0.1 = 0.65.
				float rate = elapsedTime / _fadeTime;
				srcAudio.volume = Mathf.Lerp(_fadeIn ? DEFAULT_MUSIC_VOLUME : _minVolume, targetVolume, rate);

				yield return new WaitForSeconds(0.1f);
			}
			isFading = false;
			coroutineFadeInOrOut = null;
		}
	}
}
