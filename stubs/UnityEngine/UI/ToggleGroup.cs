// Part of the Unity engine stand-in: UnityEngine.UI.ToggleGroup.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's ToggleGroup turns a toggle on when it starts with none on and switching off is not
	/// allowed; this stub never does.
	/// </summary>
	[DisallowMultipleComponent]
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		[NonSerialized] List<Toggle> m_Toggles;

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		List<Toggle> Toggles { get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); } }

		void ValidateToggleIsInGroup(Toggle toggle)
		{
			if (toggle == null || !Toggles.Contains(toggle))
				throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", new object[] { toggle, this }));
		}

		// Turns every other toggle of the group off.
		public void NotifyToggleOn(Toggle toggle)
		{
			ValidateToggleIsInGroup(toggle);
			List<Toggle> toggles = Toggles;
			for (int i = 0; i < toggles.Count; i++)
			{
				if (toggles[i] == toggle) continue;
				toggles[i].isOn = false;
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			if (Toggles.Contains(toggle)) Toggles.Remove(toggle);
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!Toggles.Contains(toggle)) Toggles.Add(toggle);
		}

		public bool AnyTogglesOn() { return Toggles.Find(x => x.isOn) != null; }

		public IEnumerable<Toggle> ActiveToggles() { return Toggles.Where(x => x.isOn); }

		public void SetAllTogglesOff()
		{
			bool oldAllowSwitchOff = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			List<Toggle> toggles = Toggles;
			for (int i = 0; i < toggles.Count; i++) toggles[i].isOn = false;
			m_AllowSwitchOff = oldAllowSwitchOff;
		}
	}
}
