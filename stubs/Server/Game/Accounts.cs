// Stand-in for the game server's account database: every account in memory, shared by the game TCP server and the network-library services, and kept in a file (File) between runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Threading;
using JClass;

namespace Server
{
	/// <summary>
	/// Accounts by UID and by login (type + mail). All servers of the process touch accounts
	/// only while holding Sync (GameServer runs each handler under it).
	/// With File set, Load reads the accounts kept there and they are written back (Save) a second
	/// after requests changed them and when the process ends: every field of Account and of what
	/// it holds (JSON, public and private fields, shared objects kept shared), so what a job adds
	/// to Account (partial class) is kept without more code. The guilds and the stand-in's day (read
	/// back under the same DayMinutes only) are kept with them.
	/// </summary>
	public static class Accounts
	{
		public static readonly object Sync = new object();

		/// <summary>New accounts start with the tutorial talks done (groups 1-6), so login goes on to the contents gate.</summary>
		public static bool SkipTutorial = true;

		static readonly Dictionary<int, Account> s_byUID = new Dictionary<int, Account>();
		static readonly Dictionary<string, Account> s_byLogin = new Dictionary<string, Account>();
		static int s_nextUID = 100001;
		static long s_nextRowUID = 1;
		static readonly Random s_random = new Random();

		/// <summary>The file the accounts are kept in (null: memory only).</summary>
		public static string File;
		/// <summary>Set (under Sync) when a request may have changed an account; the next save clears it.</summary>
		public static bool Dirty;
		static Timer s_saver;

		class Stored
		{
			public int NextUID;
			public List<Account> List;
			public int NextGuildUID;
			public Dictionary<int, JGuildInfo> Guilds;
			public long NextRowUID;
			/// <summary>The stand-in's day, counted in DayMinutes.</summary>
			public long Day;
			public double DayMinutes;
		}

		/// <summary>Reads the accounts kept in File (none if it does not exist yet) and saves them from now on.</summary>
		public static void Load()
		{
			lock (Sync)
			{
				s_byUID.Clear();
				s_byLogin.Clear();
				if (System.IO.File.Exists(File))
				{
					Stored st = JsonSerializer.Deserialize<Stored>(System.IO.File.ReadAllText(File), s_json);
					s_nextUID = st.NextUID;
					s_nextRowUID = Math.Max(1, st.NextRowUID);
					Guild.Restore(st.Guilds, st.NextGuildUID);
					if (st.DayMinutes == Ranking.DayMinutes)
						Ranking.Day = st.Day;
					foreach (Account a in st.List)
					{
						s_byUID[a.UID] = a;
						s_byLogin[a.LoginType + ":" + a.Mail] = a;
					}
				}
				if (s_saver == null)
				{
					s_saver = new Timer(_ => { lock (Sync) if (Dirty) TrySave(); }, null, 1000, 1000);
					AppDomain.CurrentDomain.ProcessExit += (o, e) => TrySave();
				}
			}
		}

		/// <summary>Writes every account to File (through a temporary file, so a crash keeps the last whole copy).</summary>
		public static void Save()
		{
			lock (Sync)
			{
				Dirty = false;
				if (File == null)
					return;
				string tmp = File + ".tmp";
				System.IO.File.WriteAllText(tmp, JsonSerializer.Serialize(new Stored { NextUID = s_nextUID, List = new List<Account>(s_byUID.Values), NextGuildUID = Guild.NextUID, Guilds = Guild.Guilds, NextRowUID = s_nextRowUID,
					Day = Ranking.Day, DayMinutes = Ranking.DayMinutes }, s_json));
				System.IO.File.Move(tmp, File, true);
			}
		}

		static void TrySave()
		{
			try { Save(); }
			catch (Exception ex) { Log.Error("accounts", "not saved: " + ex.Message); }
		}

		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions
		{
			ReferenceHandler = ReferenceHandler.Preserve,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			Converters = { new OneValueConverter() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } },
		};

		/// <summary>An object is its instance fields (any access, base classes' too), properties left out.</summary>
		static void Fields(JsonTypeInfo ti)
		{
			if (ti.Kind != JsonTypeInfoKind.Object)
				return;
			ti.Properties.Clear();
			for (Type t = ti.Type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					JsonPropertyInfo p = ti.CreateJsonPropertyInfo(f.FieldType, t == ti.Type ? f.Name : t.Name + "." + f.Name);
					p.Get = f.GetValue;
					p.Set = f.SetValue;
					ti.Properties.Add(p);
				}
			if (ti.CreateObject == null)
				ti.CreateObject = () => RuntimeHelpers.GetUninitializedObject(ti.Type);
		}

		/// <summary>The game's one-value structs (JShort, JByte, JInt, JFloat: one field m_value) as their value, also as dictionary keys.</summary>
		class OneValueConverter : JsonConverterFactory
		{
			public override bool CanConvert(Type t)
			{
				return t.IsValueType && t.Namespace == "UtilSys" && t.GetField("m_value", BindingFlags.Instance | BindingFlags.NonPublic) != null;
			}

			public override JsonConverter CreateConverter(Type t, JsonSerializerOptions o)
			{
				return (JsonConverter)Activator.CreateInstance(typeof(OneValue<>).MakeGenericType(t));
			}
		}

		class OneValue<T> : JsonConverter<T> where T : struct
		{
			static readonly FieldInfo s_value = typeof(T).GetField("m_value", BindingFlags.Instance | BindingFlags.NonPublic);

			public override T Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
			{
				return Make(r.TokenType == JsonTokenType.String ? r.GetString() : System.Text.Encoding.UTF8.GetString(r.ValueSpan));
			}

			public override void Write(Utf8JsonWriter w, T v, JsonSerializerOptions o)
			{
				w.WriteRawValue(Text(v));
			}

			public override T ReadAsPropertyName(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
			{
				return Make(r.GetString());
			}

			public override void WriteAsPropertyName(Utf8JsonWriter w, T v, JsonSerializerOptions o)
			{
				w.WritePropertyName(Text(v));
			}

			static string Text(T v)
			{
				return Convert.ToString(s_value.GetValue(v), System.Globalization.CultureInfo.InvariantCulture);
			}

			static T Make(string text)
			{
				object box = default(T);
				s_value.SetValue(box, Convert.ChangeType(text, s_value.FieldType, System.Globalization.CultureInfo.InvariantCulture));
				return (T)box;
			}
		}

		public static Account Get(int uid)
		{
			Account a;
			return s_byUID.TryGetValue(uid, out a) ? a : null;
		}

		public static Account FindByNick(string nick)
		{
			foreach (Account a in s_byUID.Values)
				if (a.Nick.Length > 0 && a.Nick == nick)
					return a;
			return null;
		}

		public static IEnumerable<Account> All { get { return s_byUID.Values; } }

		/// <summary>A new UID of a letter or a match record that accounts keep (kept in File, so none is given twice across restarts).</summary>
		public static long NewRowUID()
		{
			return s_nextRowUID++;
		}

		/// <summary>The account of this login, null before its first use.</summary>
		public static Account Find(string mail, byte loginType)
		{
			Account a;
			s_byLogin.TryGetValue(loginType + ":" + mail, out a);
			return a;
		}

		/// <summary>The account of this login (made on first use), with a fresh auth code.</summary>
		public static Account Login(string mail, byte loginType)
		{
			string key = loginType + ":" + mail;
			Account a;
			if (!s_byLogin.TryGetValue(key, out a))
			{
				a = Create(mail, loginType);
				s_byLogin[key] = a;
				s_byUID[a.UID] = a;
			}
			a.Data.m_sAuthCode = (short)s_random.Next(1, short.MaxValue);
			return a;
		}

		/// <summary>Deletes the account (ACCOUNT_WITHDRAW): its login makes a new one next time.</summary>
		public static void Remove(Account a)
		{
			Guild.Leave(a);
			s_byUID.Remove(a.UID);
			s_byLogin.Remove(a.LoginType + ":" + a.Mail);
		}

		/// <summary>Moves the account to another login (ACCOUNT_CHANGE); false when that login already has an account.</summary>
		public static bool ChangeLogin(Account a, string mail, byte loginType)
		{
			string key = loginType + ":" + mail;
			if (s_byLogin.ContainsKey(key))
				return false;
			s_byLogin.Remove(a.LoginType + ":" + a.Mail);
			a.Mail = a.Data.m_strMail = mail;
			a.LoginType = loginType;
			s_byLogin[key] = a;
			return true;
		}

		static Account Create(string mail, byte loginType)
		{
			Account a = new Account();
			a.Mail = mail;
			a.LoginType = loginType;
			JAccountInfo d = a.Data;
			d.m_nAccountUID = s_nextUID++;
			d.m_strMail = mail;
			d.m_nGold = 10000;
			d.m_nCubic = 100;
			d.m_sGogi = 60;
			d.m_sCandleCnt = 5;
			if (SkipTutorial)
				d.m_nStoryHistory0 = 0x3F;
			Units.GiveStart(a);
			Packs.Offer(a);
			Labyrinth.InitAccount(a);
			return a;
		}
	}
}
