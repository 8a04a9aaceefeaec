/*
 * Holds one timed step of an event script, read from XML attributes: time, key, optional
 * repeat_time and alg, indexed cmdN and valN arguments, named bool flags with values, and pass or
 * ban filters. Run checks the filters and then calls the handler registered under key, in a static
 * table that every key shares and that RegisterRunable fills. Each instance takes the next number
 * from a static counter as its uid.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

namespace EventSys
{
	public class EventKey
	{
		public float time;
		
		public string[] cmds;
		
		public float[] values;
		
		public Alg alg;

		private static int new_uid = 0;

		public int uid = -1;
		
		public int make_eff_uid = -1;

		private CallEvent runable;
		
		public float time_to_repeat = float.MinValue;

		public string key = "unknown";

		public List<string> listPassFilter = new List<string>();

		public List<string> listBanFilter = new List<string>();

		private Dictionary<string, float> dicBool = new Dictionary<string, float>();
		
		public EventKey()
		{
			uid = new_uid;
			new_uid++;
		}

		public EventKey(XmlElement elt)
		{
			uid = new_uid;
			new_uid++;

			// A first pass sizes the arrays by the highest index, so cmd0 and cmd2 give three cmds
			// with cmds[1] left null; every cmd or val attribute name must end in a decimal index.
			int num = 0, num2 = 0;
			for (int i = 0; i < elt.Attributes.Count; i++) {
				string name = elt.Attributes[i].Name;
				if (name.StartsWith("cmd")) {
					num = Mathf.Max(num, int.Parse(name.Substring(3)) + 1);
				} else if (name.StartsWith("val")) {
					num2 = Mathf.Max(num2, int.Parse(name.Substring(3)) + 1);
				}
			}
			
			cmds = new string[num];
			values = new float[num2];
			
			for (int i = 0; i < elt.Attributes.Count; i++) {
				string name = elt.Attributes[i].Name;
				if (name == "key") {
					key = elt.Attributes[i].Value;
				} else if (name == "time") {
					time = float.Parse(elt.Attributes[i].Value, CultureInfo.InvariantCulture);
				} else if (name == "repeat_time") {
					time_to_repeat = float.Parse(elt.Attributes[i].Value, CultureInfo.InvariantCulture);
				} else if (name == "alg") {
					string value = elt.Attributes[i].Value;
					if (value == "inc") {
						alg = Alg.Inc;
					} else if (value == "dec") {
						alg = Alg.Dec;
					} else if (value == "bnc") {
						alg = Alg.Bnc;
					} else {
						// Unknown alg text maps to Lin; with no alg attribute, the field keeps the
						// enum's default value.
						alg = Alg.Lin;
					}
				} else if (name.StartsWith("cmd")) {
					int idx = int.Parse(name.Substring(3));
					cmds[idx] = elt.Attributes[i].Value;
				} else if (name.StartsWith("val")) {
					int idx = int.Parse(name.Substring(3));
					values[idx] = float.Parse(elt.Attributes[i].Value, CultureInfo.InvariantCulture);
				} else if (name == "bool") {
					// "a/b:1.5" stores a with 0 and b with 1.5; a repeated name throws from
					// Dictionary.Add.
					string[] arr = elt.Attributes[i].Value.Split('/');
					if (arr != null) {
						foreach (string str in arr) {
							int num3 = str.IndexOf(":");
							if (num3 > 0) {
								dicBool.Add(str.Substring(0, num3), float.Parse(str.Substring(num3 + 1), CultureInfo.InvariantCulture));
							}
							else {
								dicBool.Add(str, 0);
							}
						}
					}
				} else if (name == "filter") {
					string[] filters = elt.Attributes[i].Value.Split('/');
					if (filters != null) {
						foreach (string filter in filters) {
							if (filter.Length == 0) continue;

							// "x/!y" lets filter x through and bans y; empty parts, such as the
							// one in "x//y", are skipped.
							if (filter[0] == '!') {
								listBanFilter.Add(filter.Substring(1));
							} else {
								listPassFilter.Add(filter);
							}
						}
					}
				}
			}
		}
		
		private static Dictionary<string, CallEvent> dicRunable = new Dictionary<string, CallEvent>();
		
		public void Run(Transform transUnit, string filter)
		{
			bool flag = string.IsNullOrEmpty(filter);
			
			if (!flag) {	//blacklist
				foreach (string ban in listBanFilter) {
					if (ban == filter) {
						return;
					}
				}
			}
			
			// With any pass entries, an empty filter runs nothing and any other filter must match
			// one of them; with none, every filter that is not banned runs.
			if (listPassFilter.Count > 0) {
				if (flag) {
					return;
				}
				
				bool check = false;
				foreach (string pass in listPassFilter) {
					if (pass == filter) {
						check = true;
						break;
					}
				}
				
				if (!check) {
					return;
				}
			}
			
			dicRunable.TryGetValue(key, out runable);
			if (runable == null) {
				// The key "nothing" is a silent no-op.
				if (key != "nothing") {
					Debug.LogError("can not found runable '" + key + "'");
				}
				return;
			}
			runable(transUnit, this);
		}
		
		public bool Contains(string nameTo)
		{
			return dicBool.ContainsKey(nameTo);
		}
			
		public float GetValue(string nameTo)
		{
			float result = 0;
			// A missing name reads as 0.
			dicBool.TryGetValue(nameTo, out result);
			return result;
		}
		
		public static void RegisterRunable(string name, CallEvent runable)
		{
			// The first registration of a name wins; a delegate already stored under any name is
			// skipped without an error.
			if (dicRunable.ContainsKey(name) && !dicRunable.ContainsValue(runable)) {
				Debug.LogError("Duplicated key used! " + name);
			} else if (!dicRunable.ContainsKey(name)) {
				dicRunable.Add(name, runable);
			}
		}
		
		public static void UnregisterRunable(string name)
		{
			dicRunable.Remove(name);
		}
	}
}
