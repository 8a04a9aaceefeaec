/*
 * PageMgr subclass that adds only a static obj handle, set on enable and cleared on destroy if
 * still current.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using ContainerSys;
using JDict;
using JClass;
using UtilSys;
using FenviDex;

public class PageMgrEmpty : PageMgr {
	static public PageMgrEmpty obj;

	void OnEnable() {
		obj = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if(obj == this)
			obj = null;
	}
}
