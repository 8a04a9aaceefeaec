using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Made by PageMgr every eRpeat_CheckVersion interval while logged in: asks the server list site
/// for the app state (CheckAppState.aspx, as the launcher does) and, when the app is blocked for
/// this device, shows the server's message with a quit button. It then removes itself.
/// </summary>
public class CheckVersion : MonoBehaviour
{
	IEnumerator Start()
	{
		if (!Info.admin_pass)
		{
			WWW www = new WWW(Info._strServerListURL + "CheckAppState.aspx");
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				try
				{
					Dictionary<string, object> dictResult = Json.Deserialize(www.text) as Dictionary<string, object>;
					string strMsg = Convert.ToString(dictResult["strMsg"]);
					bool bIsBlockApp = Convert.ToBoolean(dictResult["bIsBlockApp"]);
					bool bIsWhite = Convert.ToBoolean(dictResult["bIsWhite"]);

					if (!bIsWhite && bIsBlockApp)
					{
						PageMsgBox msg_box = PageMgr.AddMsgBox();
						msg_box.SetTitle("UI0000");
						msg_box.SetText(strMsg);
						msg_box.SetBtnYes("UI0003", "forced_quit_app");
					}
				}
				catch (Exception ex)
				{
					Debug.LogError("CheckVersion : " + ex.ToString());
				}
			}
		}

		Destroy(gameObject);
	}
}
