/*
 * Resets the app in place: Run loads the AppRestart scene, and Start of this component there tears
 * down long-lived state before loading the Introduce scene. Singleton containers, the effect
 * manager, the chat message object and the analytics object are destroyed if they exist, and most
 * of their static references are set to null so later code does not reach destroyed objects.
 * Static helpers and pools are cleared, and the package-loaded flag is reset so loading starts
 * over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BelbeBex
{
	public class AppRestart : MonoBehaviour 
	{
		void Start()
		{
			//AssetBundle cache will be destoryed but. but there are rooms of memory leak. you should unload cached textures

			if(ContainerSys.TexContainer.single)
				Destroy(ContainerSys.TexContainer.single.gameObject);
			ContainerSys.TexContainer.single = null;

			if(ContainerSys.SoundContainer.single)
				Destroy(ContainerSys.SoundContainer.single.gameObject);
			ContainerSys.SoundContainer.single = null;
			
			if(ContainerSys.MusicContainer.single)
				Destroy(ContainerSys.MusicContainer.single.gameObject);
			ContainerSys.MusicContainer.single = null;

			if(UIContainer.single)
				Destroy(UIContainer.single.gameObject);
			UIContainer.single = null;

			if(EffectSys.EffManager.single)
				Destroy(EffectSys.EffManager.single.gameObject);
			EffectSys.EffManager.single = null;
			
			if(ContainerSys.EventContainer.single)
				Destroy(ContainerSys.EventContainer.single.gameObject);

			ActionInfo.single = null;
			JDictSys.DictMgrUnity.single = null;

			if(ContainerSys.AniContainer.single)
				Destroy(ContainerSys.AniContainer.single.gameObject);
			ContainerSys.AniContainer.single = null;

			if(UnitContainer.single)
				Destroy(UnitContainer.single.gameObject);
			UnitContainer.single = null;

			if(ChatSystemMsg.obj)
				Destroy(ChatSystemMsg.obj.gameObject);
			ChatSystemMsg.obj = null;

            BundleHelperStr.Clear();

			if(GoogleAnalytics.Instance)
				Destroy(GoogleAnalytics.Instance.gameObject);
			GoogleAnalytics.Instance = null;


			VBPlugin.Clear();
			VBPluginAndroid.Clear();

			if(BundleHelper.m_dicBundle != null)
			{
				// Unload(true) also destroys assets already loaded from each bundle, so the map is
				// emptied afterwards rather than left holding unloaded bundles.
				foreach(AssetBundle bundle in BundleHelper.m_dicBundle.Values)
				{
					bundle.Unload(true);
				}
				BundleHelper.m_dicBundle.Clear();
			}
			
			Watcher.client = null;

			Pool.FinalClear();
			PartyPool.FinalClear();

            PageMgr.package_loaded = false;

			SceneManager.LoadScene("Introduce");
		}
		/// <summary>
		/// Sets scene and Runs AppRestart.cs
		/// </summary>
		public static void Run()
		{
			SceneManager.LoadScene("AppRestart");
		}

	}
}
