/*
 * Serializes lists and maps of game records to and from the JEventBuff stream, with each reader
 * paired to a writer that uses the same layout. A writer puts the entry count, then each entry;
 * map writers put the key before the value, and nested lists go through the list writer, so counts
 * nest in the stream. Readers mirror this exactly and hand each element, key and value to the
 * matching single-value Get overload. Every method returns the buffer so calls chain, and fields
 * must be read in the order they were written. Maps differ on duplicates: some readers use Add and
 * throw, others use the indexer and keep the last value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using Nettention.Proud;

using JClass;
using UtilSys;

namespace JEvtSys
{
    public partial class JEventBuff
    {
		/// <summary>
		/// List readers in this file all share one layout: a 16-bit count, then each element in
		/// order. Elements are appended, so the output list must be non-null and is not cleared
		/// first.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JEventInfo> outbuff)
		{
			short iValue = -1;
			// A count of zero or less runs no iterations and leaves outbuff as it was; then even a
			// null outbuff is never touched.
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				// A new value is made for each element, so no two entries share one instance. The
				// JEventInfo overload of Get fills it before it is added.
				JClass.JEventInfo val = new JClass.JEventInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		/// <summary>
		/// Element order on the wire is the list order, and the reader rebuilds that same order.
		/// </summary>
		public JEventBuff Put(List<JClass.JEventInfo> inbuff)
		{
			// Convert.ToInt16 throws OverflowException when the list holds more than 32767
			// entries, before anything of the list is written. A null inbuff throws at Count just
			// as early.
			Put(Convert.ToInt16(inbuff.Count));
			// Changing the list while it is being written makes the enumerator throw
			// InvalidOperationException, after the count and some entries are already in the
			// buffer.
			foreach(JClass.JEventInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Entries come back in the order the writer enumerated them, since both sides walk the
		/// list front to back.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JChatMsg> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JChatMsg val = new JClass.JChatMsg();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JChatMsg> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JChatMsg val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JChapterRewardinfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JChapterRewardinfo val = new JClass.JChapterRewardinfo();
				Get(ref val);
				// With a positive count and a null outbuff, the first Add throws after one element
				// has already been consumed from the stream.
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JChapterRewardinfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JChapterRewardinfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JResultRandomBoxInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JResultRandomBoxInfo val = new JClass.JResultRandomBoxInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		/// <summary>
		/// Each record's own Put overload decides how many bytes it takes; this writer only adds
		/// the 16-bit count in front.
		/// </summary>
		public JEventBuff Put(List<JClass.JResultRandomBoxInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JResultRandomBoxInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JGWarJobInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGWarJobInfo val = new JClass.JGWarJobInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JGWarJobInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGWarJobInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JGWarDonateInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGWarDonateInfo val = new JClass.JGWarDonateInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JGWarDonateInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGWarDonateInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JGWarRecord> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGWarRecord val = new JClass.JGWarRecord();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JGWarRecord> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGWarRecord val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JUnitHPInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JUnitHPInfo val = new JClass.JUnitHPInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JUnitHPInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JUnitHPInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JGuildWarMapTile> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGuildWarMapTile val = new JClass.JGuildWarMapTile();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JGuildWarMapTile> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGuildWarMapTile val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// This reader also handles the list values inside the Int16-keyed JLogPayinfo map, so
		/// changing its layout changes that map's layout too.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JLogPayinfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JLogPayinfo val = new JClass.JLogPayinfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		/// <summary>
		/// The map writer calls this for each value list, so the two layouts always move together.
		/// </summary>
		public JEventBuff Put(List<JClass.JLogPayinfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JLogPayinfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JContributeExtend> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JContributeExtend val = new JClass.JContributeExtend();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JContributeExtend> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JContributeExtend val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JGuildWarEnemyInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGuildWarEnemyInfo val = new JClass.JGuildWarEnemyInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JGuildWarEnemyInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGuildWarEnemyInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Uses Add, not the indexer, so a duplicate Int16 key in the stream throws
		/// ArgumentException, whereas the indexer-based map readers overwrite.
		/// </summary>
		public JEventBuff Get(ref Dictionary<System.Int16, List<JClass.JLogPayinfo>> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; i++)
			{
				System.Int16 val1 = 0;
				List<JClass.JLogPayinfo> val2 = new List<JClass.JLogPayinfo>();
				// The key is read before the list, matching the writer, even though both locals
				// are created first.
				Get(ref val1);
				// The list is read with its own nested count through the JLogPayinfo list reader.
				Get(ref val2);
				outbuff.Add(val1, val2);
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int16, List<JClass.JLogPayinfo>> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int16, List<JClass.JLogPayinfo>> kv in inbuff)
			{
				// Each entry is a key followed by a nested list with its own 16-bit count.
				// Example: {3: [a, b]} writes count 1, key 3, count 2, a, b.
				Put(kv.Key);
				Put(kv.Value);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JEventBaseInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JEventBaseInfo val = new JClass.JEventBaseInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JEventBaseInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JEventBaseInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// The only reader here with a 32-bit count, so byte lists can pass 32767 entries. Its
		/// writer must also use Int32 or the stream desyncs.
		/// </summary>
		public JEventBuff Get(ref List<UtilSys.JByte> outbuff)
		{
			int iValue = -1;
			Get(ref iValue);
			
			// A 32-bit count of zero or less reads nothing.
			for(int i = 0; i < iValue; ++i)
			{
				// Each element is read as a raw byte and cast to JByte, one byte per element.
				Byte val = 0;
				Get(ref val);
				outbuff.Add((UtilSys.JByte)val);
			}

			return this;
		}
		
		/// <summary>
		/// Enumerates as Byte, so each JByte is converted to Byte before it is written.
		/// </summary>
		public JEventBuff Put(List<UtilSys.JByte> inbuff)
		{
			// Convert.ToInt32 cannot overflow on a List Count, so this prefix always fits.
			Put(Convert.ToInt32(inbuff.Count));
			foreach(Byte val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Int32, JClass.JFrontAdInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				// The key is read before the value here and in every map reader, matching the
				// writers' key-then-value order.
				int iKey = 0;
				Get(ref iKey);
				JClass.JFrontAdInfo val = new JClass.JFrontAdInfo();
				Get(ref val);
				// Indexer: a key repeated in the stream, or already present in outbuff, takes the
				// value read last.
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int32, JClass.JFrontAdInfo> inbuff)
		{
			// Entries are written in the dictionary's enumeration order; the reader does not
			// depend on that order.
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int32, JClass.JFrontAdInfo> kv in inbuff)
			{
				Put(kv.Key);
                Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JBossUserInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JBossUserInfo val = new JClass.JBossUserInfo();
				Get(ref val);
				// Records are added as they are read, so if a record read fails partway, outbuff
				// keeps the records read before it.
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JBossUserInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JBossUserInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Each entry is one key byte plus a two-byte value, so the payload is 3 bytes per entry
		/// after the count.
		/// </summary>
		public JEventBuff Get(ref Dictionary<System.Byte, System.Int16> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				// The key is a single byte, so this map never holds more than 256 distinct keys.
				byte iKey = 0;
				Get(ref iKey);
				short val = 0;
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Byte, System.Int16> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Byte, System.Int16> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref Dictionary<System.Int32, JClass.JTrainingResult> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				// Int32 key read before the record. A stream written with a different key width
				// would misalign every later field.
				int iKey = 0;
				Get(ref iKey);
				JClass.JTrainingResult val = new JClass.JTrainingResult();
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int32, JClass.JTrainingResult> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int32, JClass.JTrainingResult> kv in inbuff)
			{
				Put(kv.Key);
                Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JLogUniversalInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JLogUniversalInfo val = new JClass.JLogUniversalInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JLogUniversalInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JLogUniversalInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JCostumeSellInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JCostumeSellInfo val = new JClass.JCostumeSellInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JCostumeSellInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JCostumeSellInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JBossUserDmgInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JBossUserDmgInfo val = new JClass.JBossUserDmgInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JBossUserDmgInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JBossUserDmgInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Reads the JByte and JShort wrappers through their own overloads. The zero casts only
		/// give them a starting value before the read.
		/// </summary>
		public JEventBuff Get(ref Dictionary<JByte, JShort> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JByte iKey = (JByte)(byte)0;
				Get(ref iKey);
				JShort val = (JShort)(short)0;
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<JByte, JShort> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<JByte, JShort> kv in inbuff)
			{
				// Key goes through the JByte overload and value through the JShort overload; the
				// JByte-to-JShort map reader takes the same two overloads in the same order.
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		/// <summary>
		/// Key and value types are swapped from the JByte to JShort map, so these two overloads are
		/// not interchangeable on the wire.
		/// </summary>
		public JEventBuff Get(ref Dictionary<JShort, JByte> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JShort iKey = (JShort)(short)0;
				Get(ref iKey);
				JByte val = (JByte)(byte)0;
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<JShort, JByte> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<JShort, JByte> kv in inbuff)
			{
				Put(kv.Key);
                Put(kv.Value);
            }
			
			return this;
		}
		
		/// <summary>
		/// Unlike the byte list, JShort lists use the 16-bit count, and each element goes through
		/// the JShort overload.
		/// </summary>
		public JEventBuff Get(ref List<JShort> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JShort val = (JShort)(short)0;
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JShort> inbuff)
		{
			// More than 32767 entries throw OverflowException here, while the JByte list writer
			// accepts counts up to Int32.MaxValue.
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JShort val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JPackAdInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JPackAdInfo val = new JClass.JPackAdInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JPackAdInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JPackAdInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Duplicate string keys throw here because Add is used. Key encoding depends on the string
		/// overload of Get.
		/// </summary>
		public JEventBuff Get(ref Dictionary<string, System.Byte> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				string iKey = string.Empty;
				Get(ref iKey);
				byte val = 0;
				Get(ref val);
				outbuff.Add(iKey, val);
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<string, System.Byte> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<string, System.Byte> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JTowerFloorRankInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JTowerFloorRankInfo val = new JClass.JTowerFloorRankInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JTowerFloorRankInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JTowerFloorRankInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JTowerFloorRecord> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JTowerFloorRecord val = new JClass.JTowerFloorRecord();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JTowerFloorRecord> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JTowerFloorRecord val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Uses Add, so a repeated short key throws instead of overwriting.
		/// </summary>
		public JEventBuff Get(ref Dictionary<System.Int16, System.Single> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				short iKey = 0;
				Get(ref iKey);
				float val = 0f;
				Get(ref val);
				outbuff.Add(iKey, val);
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int16, System.Single> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int16, System.Single> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JGuildGift> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGuildGift val = new JClass.JGuildGift();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JGuildGift> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGuildGift val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JTowerShopBuffInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JTowerShopBuffInfo val = new JClass.JTowerShopBuffInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JTowerShopBuffInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JTowerShopBuffInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Keys are 64-bit, while the count stays 16-bit. Add throws on a duplicate key.
		/// </summary>
		public JEventBuff Get(ref Dictionary<System.Int64, JClass.JTowerHelperInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				long iKey = 0;
				Get(ref iKey);
				JClass.JTowerHelperInfo val = new JClass.JTowerHelperInfo();
				Get(ref val);
				outbuff.Add(iKey, val);
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int64, JClass.JTowerHelperInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int64, JClass.JTowerHelperInfo> kv in inbuff)
			{
				Put(kv.Key);
				Put(kv.Value);
            }
			
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JLimitRandomBoxInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JLimitRandomBoxInfo val = new JClass.JLimitRandomBoxInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JLimitRandomBoxInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JLimitRandomBoxInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JLuckyEventResultInfo> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JLuckyEventResultInfo val = new JClass.JLuckyEventResultInfo();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JLuckyEventResultInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JLuckyEventResultInfo val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		public JEventBuff Get(ref List<JClass.JGuildRankScore> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGuildRankScore val = new JClass.JGuildRankScore();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
		
		public JEventBuff Put(List<JClass.JGuildRankScore> inbuff)
		{
			// The list and the int-keyed map of JGuildRankScore write each record with the same
			// Put overload; the map only adds an Int32 key in front of it.
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGuildRankScore val in inbuff)
			{
				Put(val);
            }
			return this;
		}
		
		/// <summary>
		/// Same element type as the list overload above, but int-keyed; the indexer lets the last
		/// duplicate win.
		/// </summary>
		public JEventBuff Get(ref Dictionary<System.Int32, JClass.JGuildRankScore> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				int iKey = 0;
				Get(ref iKey);
				JClass.JGuildRankScore val = new JClass.JGuildRankScore();
				Get(ref val);
				outbuff[iKey] = val;
			}

			return this;
		}
		
		public JEventBuff Put(Dictionary<System.Int32, JClass.JGuildRankScore> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<System.Int32, JClass.JGuildRankScore> kv in inbuff)
			{
				Put(kv.Key);
                Put(kv.Value);
            }
			
			return this;
		}
		
		/// <summary>
		/// No matching Put for this list appears here, so whatever writes it must use the same
		/// 16-bit count layout.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JGuildRankUserScore> outbuff)
		{
			short iValue = -1;
			Get(ref iValue);
			
			for(short i = 0; i < iValue; ++i)
			{
				JClass.JGuildRankUserScore val = new JClass.JGuildRankUserScore();
				Get(ref val);
				outbuff.Add(val);
			}

			return this;
		}
    }
}
