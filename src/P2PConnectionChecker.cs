/*
 * Each frame, once a client given through SetClient reports being disconnected while none of the
 * listed pages is open, shows one confirm box with the shared error value, then disables itself.
 */
using UnityEngine;
using FenviDex;
using UtilSys;

public class P2PConnectionChecker : MonoBehaviour {

	public static string error = "UI1634";

	private FenviDex.JP2PClient client;

	public void SetClient(FenviDex.JP2PClient client){
		this.client = client;
		error = "UI1634";
	}

	// Update is called once per frame
	void Update () {
		if(client == null) return;
		if(PageBattleTitle.obj != null) return;
		if(PageLoading.obj != null ) return;
		if(PageChangeScene.obj != null ) return;
		if(PageMsgBox.obj != null) return;

		if(client.IsConnected() == false) {
			PageMsgBox page = PageMgr.AddMsgBox();
			page.SetConfirm(error, ">ContentsGate");
			enabled = false;
		}
	}
}
