/*
 * Entry component that sets up the screen and frame rate in Awake. Its Start coroutine either
 * quits after a toast on one device and SDK combination, or loads the "Launcher" scene.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using UnityEngine.SceneManagement;

public class Introduce : MonoBehaviour 
{
	public Image white;
	public Image imgGoogle;
	public CanvasGroup cgGoogle;
	public Sprite[] spGoogle;

	void Awake()
	{
		Info.InitScreen();
		Application.targetFrameRate = Info.fpsInit;

        SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();

		Debug.Log("<color='#ff3300'>Target fps=" + Application.targetFrameRate + "</color>");
	}

	/// <summary>
	/// Start is a coroutine so it can wait four seconds for the toast to be read before calling
	/// Application.Quit.
	/// </summary>
	IEnumerator Start()
	{
		if(SystemInfo.deviceModel.Contains("LG-F180") && VBPluginAndroid.Obj.GetSDKInt() == 16 /* Android4.1.2로 인식됨 */)
		{
			Debug.Log("Find LG Optimus G 4.1.2");
			AndroidToast.ShowToastNotification("Detect android OS ver.4.1.2 on LG OptimusG. LG OptimusG should be updated android OS to new version over 4.4.2", 1);
			yield return new WaitForSeconds(4f);
			Application.Quit();
		}

        SceneManager.LoadScene("Launcher");
	}
}
