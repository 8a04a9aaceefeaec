/*
 * Converts lists and dictionaries of numbers, strings and JClass record types to and from the
 * event buffer, adding collection overloads beside the class's single-value Put and Get overloads.
 * Each Put writes an element count and then every element, or every key followed by its value,
 * through the matching single-value or record overload, and returns this so calls can be chained.
 * Each Get reads the count the same way and then reads the elements in the same order, adding them
 * to the collection the caller passes in rather than replacing it. The count is a short for every
 * collection except List<byte>, which uses an int and copies raw bytes straight to or from
 * m_listBuff. These methods write no type marker, so a reader must call the Get overloads in
 * exactly the order the writer called Put.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace JEvtSys
{
	public partial class JEventBuff {

#region  CONVERT
		/// <summary>
		/// Writes the entry count, then each key immediately followed by its value; for example
		/// {1:2, 3:4} goes out as count 2, then 1, 2, 3, 4 in the dictionary's enumeration order,
		/// which a reader rebuilding by key does not depend on.
		/// </summary>
		public JEventBuff Put(Dictionary<byte, byte> inbuff){
			// Convert.ToInt16 throws OverflowException when the count exceeds 32767, and it does
			// so before anything from this collection has been written.
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, byte> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Reads a short count and then that many key/value pairs, adding them to the caller's
		/// dictionary without clearing it first.
		/// </summary>
		public JEventBuff Get(ref Dictionary<short, bool> outbuff){
			// -1 is only the starting value; the loop below runs zero times for any count that is
			// zero or negative.
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				short	key = 0;
				bool	value = false;
				// The key is read before the value to mirror the order Put writes them; swapping
				// these two calls would misalign every later read from the buffer.
				Get(ref key);
				Get(ref value);
				// Add throws ArgumentException for a key already present, including one left in
				// outbuff from before this call, and the pairs added before that point stay in
				// outbuff.
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<short, bool> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<short, bool> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// The count prefix is a short even though keys and values are ints, so this reader pairs
		/// only with a writer that used Convert.ToInt16 for the count, as the Put below does.
		/// </summary>
		public JEventBuff Get(ref Dictionary<int, int> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				int	key = 0;
				int		value = 0;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<int, int> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<int, int> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Byte keys with bool values, read in the same key-then-value order; duplicate keys throw
		/// through Add just like the other primitive readers.
		/// </summary>
		public JEventBuff Get(ref Dictionary<byte, bool> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				byte	key = 0;
				bool	value = false;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<byte, bool> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, bool> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Elements are appended in stream order, so the list comes back in the order
		/// Put(List&lt;long&gt;) enumerated it, after any items already in outbuff.
		/// </summary>
		public JEventBuff Get(ref List<long> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long	item = 0;
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		/// <summary>
		/// Elements go out in index order after the short count; [5, 7] is written as count 2, then
		/// 5, then 7, each through Put(long).
		/// </summary>
		public JEventBuff Put(List<long> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(long item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<int> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				int	item = 0;
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<int> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(int item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// The loop counter and the count are both shorts, so the loop ends at the count that was
		/// read and cannot overflow past it.
		/// </summary>
		public JEventBuff Get(ref List<short> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				short	item = 0;
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<short> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(short item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<float> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				float	item = 0;
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<float> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(float item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// Each element is read into a local that starts as string.Empty; because it is passed by
		/// ref, the value added is whatever the string overload leaves in it.
		/// </summary>
		public JEventBuff Get(ref List<string> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				string	item = string.Empty;
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<string> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(string item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// Uses Add, so a repeated key throws instead of overwriting; one source dictionary cannot
		/// yield duplicates through Put, but reading into a non-empty outbuff can.
		/// </summary>
		public JEventBuff Get(ref Dictionary<string, string> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				string	key = string.Empty;
				string	value = string.Empty;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<string, string> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<string, string> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<long, int> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long	key = 0;
				int		value = 0;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<long, int> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, int> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// String keys are read by the string overload and int values by the int overload, in that
		/// order, matching Put(Dictionary&lt;string, int&gt;) below.
		/// </summary>
		public JEventBuff Get(ref Dictionary<string, int> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				string	key = string.Empty;
				int		value = 0;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<string, int> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<string, int> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Unlike the other readers, this one reads an int count and copies that many bytes
		/// straight out of m_listBuff starting at m_nReadIdx, instead of calling Get(ref byte) for
		/// each element.
		/// </summary>
		public JEventBuff Get(ref List<byte> outbuff){
			int nCount = -1;
			Get(ref nCount);
			// GetRange throws ArgumentOutOfRangeException for a negative count and
			// ArgumentException when fewer than nCount bytes remain after m_nReadIdx; either way
			// the next line never runs, so the cursor is not advanced.
			outbuff.AddRange(m_listBuff.GetRange(m_nReadIdx, nCount));
			// The cursor is moved here because the bytes were taken from m_listBuff directly; with
			// m_nReadIdx at 10 and a count of 4, bytes 10 to 13 are copied and the cursor becomes
			// 14.
			m_nReadIdx += nCount;
			return this;
		}
		/// <summary>
		/// Writes the count with Convert.ToInt32, so byte lists are not held to the 32767 limit of
		/// the other collections; the matching Get therefore reads the count as an int, not a
		/// short.
		/// </summary>
		public JEventBuff Put(List<byte> inbuff){
			Put(Convert.ToInt32(inbuff.Count));
			// The bytes follow the count with no per-element encoding, which is the layout Get(ref
			// List<byte>) expects when it slices them out in one GetRange.
			m_listBuff.AddRange(inbuff);
			return this;
		}
		public JEventBuff Get(ref Dictionary<int, byte> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				int	key = 0;
				byte	value = 0;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<int, byte> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<int, byte> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<int, short> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				int	key = 0;
				short	value = 0;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<int, short> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<int, short> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// From this reader on, dictionaries are filled through the indexer rather than Add, except
		/// the long/float one further down.
		/// </summary>
		public JEventBuff Get(ref Dictionary<short, byte> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				short key = 0;
				Get(ref key);
				byte value = 0;
				Get(ref value);
				// The indexer overwrites instead of throwing, so entries (3,1) then (3,9) in the
				// stream leave outbuff[3] equal to 9, and a key already in outbuff is replaced.
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<short, byte> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<short, byte> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Each entry gets a long key followed by a value read by the JClass.JUnitInfo overload,
		/// which sets that record's layout on the wire.
		/// </summary>
		public JEventBuff Get(ref Dictionary<long, JClass.JUnitInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long key = 0;
				Get(ref key);
				// A new instance is constructed on every iteration, so no two keys start from the
				// same object.
				JClass.JUnitInfo value = new JClass.JUnitInfo();
				// value is passed by ref, so what gets stored is whatever the JUnitInfo overload
				// leaves in the variable, which need not be the instance created just above.
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		/// <summary>
		/// The value's layout is left entirely to Put(JClass.JUnitInfo); changing that overload
		/// changes this format and every reader of it.
		/// </summary>
		public JEventBuff Put(Dictionary<long, JClass.JUnitInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, JClass.JUnitInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<long, JClass.JItemInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long key = 0;
				Get(ref key);
				JClass.JItemInfo value = new JClass.JItemInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<long, JClass.JItemInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, JClass.JItemInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<long, JClass.JUnitPieceInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long key = 0;
				Get(ref key);
				JClass.JUnitPieceInfo value = new JClass.JUnitPieceInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<long, JClass.JUnitPieceInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, JClass.JUnitPieceInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<long, JClass.JItemPieceInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long key = 0;
				Get(ref key);
				JClass.JItemPieceInfo value = new JClass.JItemPieceInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<long, JClass.JItemPieceInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, JClass.JItemPieceInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<long, JClass.JConsumeItemInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long key = 0;
				Get(ref key);
				JClass.JConsumeItemInfo value = new JClass.JConsumeItemInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<long, JClass.JConsumeItemInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, JClass.JConsumeItemInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Get(ref Dictionary&lt;byte, List&lt;JClass.JUnitInfo&gt;&gt;) calls this once per key
		/// with a new empty list, so appending there yields exactly the units read for that key.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JUnitInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JUnitInfo item = new JClass.JUnitInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		/// <summary>
		/// Put(Dictionary&lt;byte, List&lt;JClass.JUnitInfo&gt;&gt;) calls this for each value, so
		/// every nested list carries its own short count.
		/// </summary>
		public JEventBuff Put(List<JClass.JUnitInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JUnitInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JUnitPieceInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JUnitPieceInfo item = new JClass.JUnitPieceInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JUnitPieceInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JUnitPieceInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JItemInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JItemInfo item = new JClass.JItemInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JItemInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JItemInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JItemPieceInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JItemPieceInfo item = new JClass.JItemPieceInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JItemPieceInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JItemPieceInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JConsumeItemInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JConsumeItemInfo item = new JClass.JConsumeItemInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JConsumeItemInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JConsumeItemInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// Reads drop records in stream order, each into a newly constructed JClass.JDropInfo
		/// passed by ref to its own overload.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JDropInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JDropInfo item = new JClass.JDropInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JDropInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JDropInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// Keys here are single bytes read before each equipment record; a repeated byte key
		/// overwrites through the indexer.
		/// </summary>
		public JEventBuff Get(ref Dictionary<byte, JClass.JEquipmentInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				byte key = 0;
				Get(ref key);
				JClass.JEquipmentInfo value = new JClass.JEquipmentInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<byte, JClass.JEquipmentInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, JClass.JEquipmentInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Short keys precede each record, matching the order Put(Dictionary&lt;short,
		/// JClass.JDunLimitInfo&gt;) writes them.
		/// </summary>
		public JEventBuff Get(ref Dictionary<short, JClass.JDunLimitInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				short key = 0;
				Get(ref key);
				JClass.JDunLimitInfo value = new JClass.JDunLimitInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<short, JClass.JDunLimitInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<short, JClass.JDunLimitInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<byte, JClass.JArenaTeamInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				byte key = 0;
				Get(ref key);
				JClass.JArenaTeamInfo value = new JClass.JArenaTeamInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<byte, JClass.JArenaTeamInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, JClass.JArenaTeamInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<short, JClass.JQuestInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				short key = 0;
				Get(ref key);
				JClass.JQuestInfo value = new JClass.JQuestInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<short, JClass.JQuestInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<short, JClass.JQuestInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<byte, JClass.JUnitInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				byte key = 0;
				Get(ref key);
				JClass.JUnitInfo value = new JClass.JUnitInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<byte, JClass.JUnitInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, JClass.JUnitInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Nested layout: a count of keys, then for each key the byte key followed by a whole list
		/// block; {1:[a,b], 2:[]} reads as count 2, key 1, list count 2, a, b, key 2, list count 0.
		/// </summary>
		public JEventBuff Get(ref Dictionary<byte, List<JClass.JUnitInfo>> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				byte key = 0;
				Get(ref key);
				// A new list is needed for each key because the list reader appends; reusing one
				// list would collect every key's units into it and store that same list under
				// every key.
				List<JClass.JUnitInfo> value = new List<JClass.JUnitInfo>();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		/// <summary>
		/// Each value goes through Put(List&lt;JClass.JUnitInfo&gt;), so a list over 32767 units
		/// throws OverflowException partway through, after earlier keys have already been written.
		/// </summary>
		public JEventBuff Put(Dictionary<byte, List<JClass.JUnitInfo>> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, List<JClass.JUnitInfo>> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Int keys precede each guild user record, and the indexer keeps the last value for a
		/// repeated key.
		/// </summary>
		public JEventBuff Get(ref Dictionary<int, JClass.JGuildUserInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				int key = 0;
				Get(ref key);
				JClass.JGuildUserInfo value = new JClass.JGuildUserInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<int, JClass.JGuildUserInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<int, JClass.JGuildUserInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JArenaOtherInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JArenaOtherInfo item = new JClass.JArenaOtherInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JArenaOtherInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JArenaOtherInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JArenaRecordInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JArenaRecordInfo item = new JClass.JArenaRecordInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JArenaRecordInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JArenaRecordInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JRewardInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JRewardInfo item = new JClass.JRewardInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JRewardInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JRewardInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// Same count-then-elements list layout; each element is read into a new
		/// JClass.JPostMainInfo by its own overload.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JPostMainInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JPostMainInfo item = new JClass.JPostMainInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JPostMainInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JPostMainInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JMoneyInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JMoneyInfo item = new JClass.JMoneyInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JMoneyInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JMoneyInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JArenaRankInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JArenaRankInfo item = new JClass.JArenaRankInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JArenaRankInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JArenaRankInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JGuildRecommendInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JGuildRecommendInfo item = new JClass.JGuildRecommendInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JGuildRecommendInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGuildRecommendInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JGuildJoinReqInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JGuildJoinReqInfo item = new JClass.JGuildJoinReqInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JGuildJoinReqInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JGuildJoinReqInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// This long/float reader uses Add, so a duplicate key throws, unlike the record-valued
		/// dictionary readers around it that overwrite.
		/// </summary>
		public JEventBuff Get(ref Dictionary<long, float> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long	key = 0;
				float		value = 0;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}

			return this;
		}
		public JEventBuff Put(Dictionary<long, float> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, float> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Long keys followed by records, stored through the indexer so a repeated key keeps its
		/// last record.
		/// </summary>
		public JEventBuff Get(ref Dictionary<long, JClass.JMineGatherInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				long key = 0;
				Get(ref key);
				JClass.JMineGatherInfo value = new JClass.JMineGatherInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<long, JClass.JMineGatherInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<long, JClass.JMineGatherInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Reads units in stream order into outbuff after any entries it already holds.
		/// </summary>
		public JEventBuff Get(ref List<JClass.JUnitMinInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JUnitMinInfo item = new JClass.JUnitMinInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JUnitMinInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JUnitMinInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		public JEventBuff Get(ref List<JClass.JAbyssUnitInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				JClass.JAbyssUnitInfo item = new JClass.JAbyssUnitInfo();
				Get(ref item);
				outbuff.Add(item);
			}

			return this;
		}
		public JEventBuff Put(List<JClass.JAbyssUnitInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(JClass.JAbyssUnitInfo item in inbuff){
				Put(item);
			}

			return this;
		}
		/// <summary>
		/// Byte keys followed by records stored through the indexer, matching
		/// Put(Dictionary&lt;byte, JClass.JAbyssInfo&gt;) below.
		/// </summary>
		public JEventBuff Get(ref Dictionary<byte, JClass.JAbyssInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				byte key = 0;
				Get(ref key);
				JClass.JAbyssInfo value = new JClass.JAbyssInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<byte, JClass.JAbyssInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, JClass.JAbyssInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		public JEventBuff Get(ref Dictionary<byte, JClass.JShopInfo> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				byte key = 0;
				Get(ref key);
				JClass.JShopInfo value = new JClass.JShopInfo();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
		public JEventBuff Put(Dictionary<byte, JClass.JShopInfo> inbuff){
			Put(Convert.ToInt16(inbuff.Count));
			foreach(KeyValuePair<byte, JClass.JShopInfo> kv in inbuff){
				Put(kv.Key);
				Put(kv.Value);
			}

			return this;
		}
		/// <summary>
		/// Int keys followed by JClass.JGuildWarUser records in the same count-then-pairs layout,
		/// stored through the indexer so a repeated key keeps its last value.
		/// </summary>
		public JEventBuff Get(ref Dictionary<int, JClass.JGuildWarUser> outbuff){
			short nCount = -1;
			Get(ref nCount);
			for(short i = 0; i< nCount; ++i){
				int key = 0;
				Get(ref key);
				JClass.JGuildWarUser value = new JClass.JGuildWarUser();
				Get(ref value);
				outbuff[key] = value;
			}

			return this;
		}
#endregion
	}
}
