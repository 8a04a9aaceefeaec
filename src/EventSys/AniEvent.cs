/*
 * Parses one XML event script into an ordered list of EventKeys and plays them against elapsed
 * time. Parsing also collects the effect and sound names the keys use and derives range. Update
 * runs keys in order and keeps the caller's last-run index, and Reverse moves that index back when
 * time goes backwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using ContainerSys;

namespace EventSys
{
	public class AniEvent
	{
		public float range;
		
		public int num_make_eff;
		
		public HashSet<string> listEff = new HashSet<string>();
		
		public HashSet<string> listSndPure = new HashSet<string>();
		
		public HashSet<string> listSndHeadRes = new HashSet<string>();
		
		public HashSet<string> listSndHeadBody = new HashSet<string>();
		
		private List<EventKey> listKey = new List<EventKey>();
		
		public AniEvent(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			XmlElement root = doc.DocumentElement;
			XmlNodeList nodes = root.ChildNodes;
			bool rangeFromPush = false, ended = false;
			foreach (XmlNode node in nodes) {
				// Everything after a TheEnd element is skipped.
				if (ended) continue;
				
				if (node.GetType() != typeof(XmlElement)) {
					if (node.GetType() == typeof(XmlComment)) {
						continue;
					}
					
					Debug.LogError("Something wrong!!!");
					continue;
				}
				
				XmlElement element = (XmlElement)node;
				string nameElement = element.Name;
				if (nameElement.StartsWith("Key")) {
					EventKey eventKey = new EventKey(element);
					if (eventKey.key == "make_eff") {
						// Each make_eff key gets its position among the make_eff keys, counting
						// from 0.
						eventKey.make_eff_uid = num_make_eff;
						listEff.Add(eventKey.cmds[0]);
						num_make_eff++;
					} else if (eventKey.key == "audio") {
						string sound = eventKey.cmds[0];
						if (eventKey.Contains("head_res")) {
							listSndHeadRes.Add(sound);
						} else if (eventKey.Contains("head_body")) {
							listSndHeadBody.Add(sound);
						} else {
							listSndPure.Add(sound);
							if (eventKey.Contains("rand_ex")) {
								listSndPure.Add(sound + "ex");
							}
						}
					}
					listKey.Add(eventKey);
					
					// Range comes from whichever is read later: an Option Range attribute or the
					// first push key with two or more values; e.g. push values 2 and 1 give 2 *
					// 0.5 + 1 = 2.
					if (!rangeFromPush && eventKey.key == "push" && eventKey.values.Length > 1) {
						rangeFromPush = true;
						range = eventKey.values[0] * 0.5f + eventKey.values[1];
					}
				} else if (nameElement.StartsWith("Option")) {
					if (element.HasAttribute("Range")) {
						range = float.Parse(element.GetAttribute("Range"), System.Globalization.CultureInfo.InvariantCulture);
					}
				} else if (nameElement.StartsWith("TheEnd")) {
					ended = true;
				} else {
					Debug.LogError("Unknown event '" + nameElement + "'");
				}
			}
		}
		
		public void Update(ref int idxLast, float elapsed, Transform transUnit)
		{
			int i = idxLast + 1;
			if (i > listKey.Count - 1) {
				return;
			}

			while (elapsed >= listKey[i].time) {
				if (elapsed < listKey[i].time_to_repeat) {
					// A key whose repeat_time is still ahead is not run. Instead the index jumps
					// back values[0] keys; e.g. at i = 5 with 2 it becomes 2, so each later call
					// runs keys 3 and 4 again until repeat_time passes.
					idxLast = i - 1 - (int)listKey[i].values[0];
					break;
				}

				idxLast = i;
				// Run gets a null filter, so keys with pass filters never fire from here.
				listKey[i].Run(transUnit, null);

				if (idxLast < i) {
					break;
				}
				
				i++;
				if (i > listKey.Count - 1) break;
			}
		}

		public void Reverse(ref int idxLast, float elapsed)
		{
			// Ends on the last key before idxLast whose time is below elapsed, or on -1; e.g.
			// times 0, 1, 2, 3 with idxLast 3 and elapsed 1.5 give 1.
			int i = idxLast - 1;
			for ( ; i > -1; i--) {
				if (elapsed > listKey[i].time) {
					break;
				}
			}
			idxLast = i;
		}
		
		public float GetTime(int idx)
		{
			if (idx < 0 || idx >= listKey.Count) {
				return 0;
			}
			return listKey[idx].time;
		}
	}
}
