// The start: does the Unity engine host's part and no more. It fills the scene table (each scene
// the code loads is built from the views in Assets/Scenes/<Scene>/, one root object each) and runs
// the engine stand-in's frame loop from the first scene, "Introduce"; it also holds the project's script execution order.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		FillSceneTable();
		Engine.Run(args.Length > 0 ? args[0] : "Introduce");
	}

	public static void FillSceneTable()
	{
		// The scripts the scenes run (a relaunch of the app starts their statics afresh).
		Engine.ScriptAssembly = typeof(Info).Assembly;
		// The project's script execution order: slots are set up before the pages that fill them in their Awake (PageRaid).
		Engine.ScriptOrder["DynamicSlot"] = -100;
		string scenes = Path.Combine(AssetStore.Root, "Scenes");
		foreach (string dir in Directory.GetDirectories(scenes))
		{
			string name = Path.GetFileName(dir);
			string[] roots = Directory.GetFiles(dir, "*.view").OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => "Scenes/" + name + "/" + Path.GetFileName(f)).ToArray();
			SceneManager.Register(name, scene => { foreach (string root in roots) ViewLoader.Spawn(root); });
		}
	}
}
