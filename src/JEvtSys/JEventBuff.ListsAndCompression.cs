/*
 * Serializes values into and out of the byte list m_listBuff: each Put overload appends bytes, and
 * each Get overload reads from the cursor m_nReadIdx and moves it forward by the number of bytes
 * it used. Lists and dictionaries are written as an Int16 element count followed by each element,
 * with the key before the value for dictionaries. A reader must therefore call the matching Get
 * overloads in exactly the order the writer called Put. Numbers go through BitConverter in the
 * machine's byte order, and strings are written as an Int16 byte length followed by UTF-8 bytes.
 * Compress and Decompress replace the whole buffer with its QuickLZ form and back, record the
 * state in m_bIsCompress, and reset the cursor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UtilSys;
using System.Linq;
using Excel;
using JClass;

namespace JEvtSys
{
	public partial class JEventBuff
	{
		/// <summary>
		/// Writes the count as Int16, then each element through its own Put overload.
		/// Convert.ToInt16 throws OverflowException above 32767 elements before any byte is
		/// appended. An empty list writes only the two count bytes.
		/// </summary>
		public JEventBuff Put(List<JGuildRankUserScore> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildRankUserScore item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Reads an Int16 count, then that many elements, appending them to outbuff without
		/// clearing it. outbuff must already exist, and any entries it held stay in front of the
		/// new ones. A count of zero or a negative count skips the loop. The -1 start value is
		/// always overwritten by the Get.
		/// </summary>
		public JEventBuff Get(ref List<JAbyssRewardInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			// The counter is a short to match the count. Because it stops at count, which is at
			// most 32767, the (short) cast never wraps.
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				// Each element is a new instance, so list entries never share one object.
				JAbyssRewardInfo jAbyssRewardInfo = new JAbyssRewardInfo();
				Get(ref jAbyssRewardInfo);
				outbuff.Add(jAbyssRewardInfo);
			}
			return this;
		}

		/// <summary>
		/// Mirror of the reader above. Three elements produce the two count bytes, then the three
		/// encoded elements in list order.
		/// </summary>
		public JEventBuff Put(List<JAbyssRewardInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JAbyssRewardInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JChatUserNoticeMsg> outbuff)
		{
			short count = -1;
			Get(ref count);
			// Items come back in the order they were written, because Put walks the list from
			// front to back.
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JChatUserNoticeMsg jChatUserNoticeMsg = new JChatUserNoticeMsg();
				Get(ref jChatUserNoticeMsg);
				outbuff.Add(jChatUserNoticeMsg);
			}
			return this;
		}

		public JEventBuff Put(List<JChatUserNoticeMsg> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JChatUserNoticeMsg item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// The element Get receives the new object by ref, so it may fill it in place or replace
		/// it. Either way, the local's final value is what gets added.
		/// </summary>
		public JEventBuff Get(ref List<JGuildWarStatusBoard> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildWarStatusBoard jGuildWarStatusBoard = new JGuildWarStatusBoard();
				Get(ref jGuildWarStatusBoard);
				outbuff.Add(jGuildWarStatusBoard);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildWarStatusBoard> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildWarStatusBoard item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JGuildWarSkirmishEnemyInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildWarSkirmishEnemyInfo jGuildWarSkirmishEnemyInfo = new JGuildWarSkirmishEnemyInfo();
				Get(ref jGuildWarSkirmishEnemyInfo);
				outbuff.Add(jGuildWarSkirmishEnemyInfo);
			}
			return this;
		}

		/// <summary>
		/// If the list is modified during the foreach, it throws InvalidOperationException after
		/// the count has already been appended.
		/// </summary>
		public JEventBuff Put(List<JGuildWarSkirmishEnemyInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildWarSkirmishEnemyInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JGuildWarSkirmishRecordInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildWarSkirmishRecordInfo jGuildWarSkirmishRecordInfo = new JGuildWarSkirmishRecordInfo();
				Get(ref jGuildWarSkirmishRecordInfo);
				outbuff.Add(jGuildWarSkirmishRecordInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildWarSkirmishRecordInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildWarSkirmishRecordInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Reading starts wherever the cursor stands, so the caller must have consumed everything
		/// written before this list.
		/// </summary>
		public JEventBuff Get(ref List<JLettiRankInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JLettiRankInfo jLettiRankInfo = new JLettiRankInfo();
				Get(ref jLettiRankInfo);
				outbuff.Add(jLettiRankInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JLettiRankInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JLettiRankInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JUnitCompact> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JUnitCompact jUnitCompact = new JUnitCompact();
				Get(ref jUnitCompact);
				outbuff.Add(jUnitCompact);
			}
			return this;
		}

		public JEventBuff Put(List<JUnitCompact> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JUnitCompact item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JLettiHistory> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JLettiHistory jLettiHistory = new JLettiHistory();
				Get(ref jLettiHistory);
				outbuff.Add(jLettiHistory);
			}
			return this;
		}

		public JEventBuff Put(List<JLettiHistory> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JLettiHistory item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Every element's encoded size is set by its own Get/Put pair. The count gives no byte
		/// length, so a mismatch in any element misaligns everything after it.
		/// </summary>
		public JEventBuff Get(ref List<JGuildRaidInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildRaidInfo jGuildRaidInfo = new JGuildRaidInfo();
				Get(ref jGuildRaidInfo);
				outbuff.Add(jGuildRaidInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildRaidInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildRaidInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JGuildRaidRewardInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildRaidRewardInfo jGuildRaidRewardInfo = new JGuildRaidRewardInfo();
				Get(ref jGuildRaidRewardInfo);
				outbuff.Add(jGuildRaidRewardInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildRaidRewardInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildRaidRewardInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JGuildRaidUserInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildRaidUserInfo jGuildRaidUserInfo = new JGuildRaidUserInfo();
				Get(ref jGuildRaidUserInfo);
				outbuff.Add(jGuildRaidUserInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildRaidUserInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildRaidUserInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JGuildRaidHelperInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildRaidHelperInfo jGuildRaidHelperInfo = new JGuildRaidHelperInfo();
				Get(ref jGuildRaidHelperInfo);
				outbuff.Add(jGuildRaidHelperInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildRaidHelperInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildRaidHelperInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JRaidUserDamageInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JRaidUserDamageInfo jRaidUserDamageInfo = new JRaidUserDamageInfo();
				Get(ref jRaidUserDamageInfo);
				outbuff.Add(jRaidUserDamageInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JRaidUserDamageInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JRaidUserDamageInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Same layout as the other lists; the reader must call this overload at the position where
		/// the writer put a JResultInfo list.
		/// </summary>
		public JEventBuff Get(ref List<JResultInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JResultInfo jResultInfo = new JResultInfo();
				Get(ref jResultInfo);
				outbuff.Add(jResultInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JResultInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JResultInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JWorldRaidRankInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JWorldRaidRankInfo jWorldRaidRankInfo = new JWorldRaidRankInfo();
				Get(ref jWorldRaidRankInfo);
				outbuff.Add(jWorldRaidRankInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JWorldRaidRankInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JWorldRaidRankInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JWorldRaidDonateRankInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JWorldRaidDonateRankInfo jWorldRaidDonateRankInfo = new JWorldRaidDonateRankInfo();
				Get(ref jWorldRaidDonateRankInfo);
				outbuff.Add(jWorldRaidDonateRankInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JWorldRaidDonateRankInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JWorldRaidDonateRankInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JHeltantDefAreaInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JHeltantDefAreaInfo jHeltantDefAreaInfo = new JHeltantDefAreaInfo();
				Get(ref jHeltantDefAreaInfo);
				outbuff.Add(jHeltantDefAreaInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JHeltantDefAreaInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JHeltantDefAreaInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Reads an Int16 count, then for each entry a short key followed by its value. Assigning
		/// through the indexer means a key already in outbuff, or repeated in the stream, takes the
		/// later value instead of throwing.
		/// </summary>
		public JEventBuff Get(ref Dictionary<short, JAchieveInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				short key = 0;
				Get(ref key);
				JAchieveInfo jAchieveInfo = new JAchieveInfo();
				Get(ref jAchieveInfo);
				outbuff[key] = jAchieveInfo;
			}
			return this;
		}

		/// <summary>
		/// Writes each key just before its value, in enumeration order. The reader rebuilds by key,
		/// so that order does not matter to it.
		/// </summary>
		public JEventBuff Put(Dictionary<short, JAchieveInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<short, JAchieveInfo> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		/// <summary>
		/// A list of JSpiritStoneInfo has no keys. The long-keyed dictionary of the same type
		/// further down adds 8 bytes of key per entry, so the reader must use the overload that
		/// matches what was written.
		/// </summary>
		public JEventBuff Get(ref List<JSpiritStoneInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JSpiritStoneInfo jSpiritStoneInfo = new JSpiritStoneInfo();
				Get(ref jSpiritStoneInfo);
				outbuff.Add(jSpiritStoneInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JSpiritStoneInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JSpiritStoneInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Each entry starts with an 8-byte long key. Two entries take 2 + 2 × (8 + element size)
		/// bytes.
		/// </summary>
		public JEventBuff Get(ref Dictionary<long, JSpiritInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
		    for (short i = 0; i < count; i = (short) (i + 1))
		    {
		        long key = 0;
		        Get(ref key);
		        JSpiritInfo jSpiritInfo = new JSpiritInfo();
		        Get(ref jSpiritInfo);
		        outbuff[key] = jSpiritInfo;
		    }
		    return this;
		}

		public JEventBuff Put(Dictionary<long, JSpiritInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<long, JSpiritInfo> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		/// <summary>
		/// Keyed form of the spirit-stone data. Duplicate keys overwrite earlier ones through the
		/// indexer.
		/// </summary>
		public JEventBuff Get(ref Dictionary<long, JSpiritStoneInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
		    for (short i = 0; i < count; i = (short) (i + 1))
		    {
		        long key = 0;
		        Get(ref key);
		        JSpiritStoneInfo jSpiritStoneInfo = new JSpiritStoneInfo();
		        Get(ref jSpiritStoneInfo);
		        outbuff[key] = jSpiritStoneInfo;
		    }
		    return this;
		}

		public JEventBuff Put(Dictionary<long, JSpiritStoneInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<long, JSpiritStoneInfo> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		public JEventBuff Get(ref List<JGuildTributeItem> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildTributeItem jGuildTributeItem = new JGuildTributeItem();
				Get(ref jGuildTributeItem);
				outbuff.Add(jGuildTributeItem);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildTributeItem> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildTributeItem item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JGuildTributeReqInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JGuildTributeReqInfo jGuildTributeReqInfo = new JGuildTributeReqInfo();
				Get(ref jGuildTributeReqInfo);
				outbuff.Add(jGuildTributeReqInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JGuildTributeReqInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JGuildTributeReqInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// The short key takes 2 bytes ahead of each element. Existing entries with other keys in
		/// outbuff are kept.
		/// </summary>
		public JEventBuff Get(ref Dictionary<short, JAchieveTypeCountInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				short key = 0;
				Get(ref key);
				JAchieveTypeCountInfo jAchieveTypeCountInfo = new JAchieveTypeCountInfo();
				Get(ref jAchieveTypeCountInfo);
				outbuff[key] = jAchieveTypeCountInfo;
			}
			return this;
		}

		public JEventBuff Put(Dictionary<short, JAchieveTypeCountInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<short, JAchieveTypeCountInfo> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		public JEventBuff Get(ref List<JLenusRecordInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JLenusRecordInfo jLenusRecordInfo = new JLenusRecordInfo();
				Get(ref jLenusRecordInfo);
				outbuff.Add(jLenusRecordInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JLenusRecordInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JLenusRecordInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JHeltantDefRankInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JHeltantDefRankInfo jHeltantDefRankInfo = new JHeltantDefRankInfo();
				Get(ref jHeltantDefRankInfo);
				outbuff.Add(jHeltantDefRankInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JHeltantDefRankInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JHeltantDefRankInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JHeltantDefRewardInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JHeltantDefRewardInfo jHeltantDefRewardInfo = new JHeltantDefRewardInfo();
				Get(ref jHeltantDefRewardInfo);
				outbuff.Add(jHeltantDefRewardInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JHeltantDefRewardInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JHeltantDefRewardInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JHeltantDefEnterUserInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JHeltantDefEnterUserInfo jHeltantDefEnterUserInfo = new JHeltantDefEnterUserInfo();
				Get(ref jHeltantDefEnterUserInfo);
				outbuff.Add(jHeltantDefEnterUserInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JHeltantDefEnterUserInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JHeltantDefEnterUserInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Int keys take 4 bytes each. Entries are merged into outbuff by key, overwriting on
		/// collision.
		/// </summary>
		public JEventBuff Get(ref Dictionary<int, JAccountRankingInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				int key = 0;
				Get(ref key);
				JAccountRankingInfo jAccountRankingInfo = new JAccountRankingInfo();
				Get(ref jAccountRankingInfo);
				outbuff[key] = jAccountRankingInfo;
			}
			return this;
		}

		public JEventBuff Put(Dictionary<int, JAccountRankingInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<int, JAccountRankingInfo> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		/// <summary>
		/// Unlike the object-valued dictionaries, this one uses Add. Add throws ArgumentException
		/// if a key is already in outbuff or appears twice in the stream. The entries read before
		/// that point remain in outbuff, and the cursor is already past the duplicate pair.
		/// </summary>
		public JEventBuff Get(ref Dictionary<byte, float> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				// Each entry is a 1-byte key then a 4-byte float. Two entries take 2 + 2 × 5 = 12
				// bytes.
				byte key = 0;
				float value = 0f;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}
			return this;
		}

		public JEventBuff Put(Dictionary<byte, float> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<byte, float> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		/// <summary>
		/// Byte keys allow at most 256 distinct entries, but the count is still written as Int16.
		/// </summary>
		public JEventBuff Get(ref Dictionary<byte, JUnitHPInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				byte key = 0;
				Get(ref key);
				JUnitHPInfo jUnitHPInfo = new JUnitHPInfo();
				Get(ref jUnitHPInfo);
				outbuff[key] = jUnitHPInfo;
			}
			return this;
		}

		public JEventBuff Put(Dictionary<byte, JUnitHPInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<byte, JUnitHPInfo> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		/// <summary>
		/// Indexer assignment here, so a repeated byte key keeps the last value read.
		/// </summary>
		public JEventBuff Get(ref Dictionary<byte, JEternityForestInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				byte key = 0;
				Get(ref key);
				JEternityForestInfo jEternityForestInfo = new JEternityForestInfo();
				Get(ref jEternityForestInfo);
				outbuff[key] = jEternityForestInfo;
			}
			return this;
		}

		public JEventBuff Put(Dictionary<byte, JEternityForestInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<byte, JEternityForestInfo> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		public JEventBuff Get(ref List<JEternityForestMyUnitInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JEternityForestMyUnitInfo jEternityForestMyUnitInfo = new JEternityForestMyUnitInfo();
				Get(ref jEternityForestMyUnitInfo);
				outbuff.Add(jEternityForestMyUnitInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JEternityForestMyUnitInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JEternityForestMyUnitInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		public JEventBuff Get(ref List<JContentsOnOffInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JContentsOnOffInfo jContentsOnOffInfo = new JContentsOnOffInfo();
				Get(ref jContentsOnOffInfo);
				outbuff.Add(jContentsOnOffInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JContentsOnOffInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JContentsOnOffInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Each entry is two shorts, 4 bytes, key first. Add throws on a key already present, after
		/// both shorts have been consumed.
		/// </summary>
		public JEventBuff Get(ref Dictionary<short, short> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				short key = 0;
				short value = 0;
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}
			return this;
		}

		public JEventBuff Put(Dictionary<short, short> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<short, short> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		/// <summary>
		/// The key is a length-prefixed UTF-8 string, so entries vary in size. Add throws on
		/// duplicate keys. Strings compare by ordinal, unless outbuff was created with another
		/// comparer.
		/// </summary>
		public JEventBuff Get(ref Dictionary<string, JClass.JFriend> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				string key = string.Empty;
				JClass.JFriend value = new JClass.JFriend();
				Get(ref key);
				Get(ref value);
				outbuff.Add(key, value);
			}
			return this;
		}

		/// <summary>
		/// Each key is written through Put(string), so a key longer than 32767 UTF-8 bytes throws
		/// midway. By then the count and earlier entries have already been appended.
		/// </summary>
		public JEventBuff Put(Dictionary<string, JClass.JFriend> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (KeyValuePair<string, JClass.JFriend> item in inbuff)
			{
				Put(item.Key);
				Put(item.Value);
			}
			return this;
		}

		/// <summary>
		/// Same count-prefixed layout. Elements are appended after whatever outbuff holds.
		/// </summary>
		public JEventBuff Get(ref List<JChargePeriodPack> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JChargePeriodPack jChargePeriodPack = new JChargePeriodPack();
				Get(ref jChargePeriodPack);
				outbuff.Add(jChargePeriodPack);
			}
			return this;
		}

		public JEventBuff Put(List<JChargePeriodPack> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JChargePeriodPack item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Last of the list overloads. As with all of them, the Int16 count limits a round trip to
		/// 32767 elements.
		/// </summary>
		public JEventBuff Get(ref List<JMicroChargeProductInfo> outbuff)
		{
			short count = -1;
			Get(ref count);
			for (short i = 0; i < count; i = (short)(i + 1))
			{
				JMicroChargeProductInfo jMicroChargeProductInfo = new JMicroChargeProductInfo();
				Get(ref jMicroChargeProductInfo);
				outbuff.Add(jMicroChargeProductInfo);
			}
			return this;
		}

		public JEventBuff Put(List<JMicroChargeProductInfo> inbuff)
		{
			Put(Convert.ToInt16(inbuff.Count));
			foreach (JMicroChargeProductInfo item in inbuff)
			{
				Put(item);
			}
			return this;
		}

		/// <summary>
		/// Moves the cursor back to the first byte so the content can be read again. The
		/// compression flag is left as it is.
		/// </summary>
		public void ResetReadIdx()
		{
			m_nReadIdx = 0;
		}

		/// <summary>
		/// Returns true without change if the buffer is already compressed. Otherwise it tries
		/// QuickLZ and keeps the result only on success, as decided below.
		/// </summary>
		public bool Compress(bool force = false)
		{
			if (m_bIsCompress)
			{
				return true;
			}
			byte[] array = new byte[1];
			try
			{
				// lvCompress supplies the QuickLZ level. Any exception from the library becomes a
				// false return with the buffer left uncompressed.
				array = QuickLZ.compress(m_listBuff.ToArray(), lvCompress);
			}
			catch
			{
				return false;
			}
			// The compressed form is kept only if it is smaller, unless force is set. A 100-byte
			// buffer that compresses to 120 bytes returns false and stays as it was; with force,
			// the 120 bytes replace it.
			if (array.Length >= m_listBuff.Count && !force)
			{
				return false;
			}
			m_listBuff = new List<byte>(array);
			// The cursor goes to -1 because compressed bytes are not read field by field.
			// Decompress restores it to 0 before any typed Get is used.
			m_nReadIdx = -1;
			m_bIsCompress = true;
			return true;
		}

		/// <summary>
		/// Returns true at once for an uncompressed buffer, so it can be called unconditionally
		/// before reading. On a library exception it returns false, and the buffer keeps its
		/// compressed bytes and flag.
		/// </summary>
		public bool Decompress()
		{
			if (!m_bIsCompress)
			{
				return true;
			}
			byte[] array;
			try
			{
				array = QuickLZ.decompress(m_listBuff.ToArray());
			}
			catch
			{
				return false;
			}
			m_listBuff = new List<byte>(array);
			// Reading restarts at the first decompressed byte, whatever the cursor was before
			// compression.
			m_nReadIdx = 0;
			m_bIsCompress = false;
			return true;
		}

		/// <summary>
		/// Reads a nested buffer as its compression flag, then its byte list, writing straight into
		/// obj's fields. obj must already exist, and this method does not touch obj's cursor.
		/// </summary>
		public JEventBuff Get(ref JEventBuff obj)
		{
			return Get(ref obj.m_bIsCompress).Get(ref obj.m_listBuff);
		}

		/// <summary>
		/// Writes the nested buffer's flag and bytes exactly as they are. A compressed inner buffer
		/// stays compressed, and its flag lets the reading side know Decompress is needed.
		/// </summary>
		public JEventBuff Put(JEventBuff obj)
		{
			return Put(obj.m_bIsCompress).Put(obj.m_listBuff);
		}

		/// <summary>
		/// Copies four bytes at the cursor and decodes them in the platform's byte order. If fewer
		/// than four remain, CopyTo throws and the cursor does not move.
		/// </summary>
		public JEventBuff Get(ref int outbuff)
		{
			byte[] array = new byte[4];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToInt32(array, 0);
			m_nReadIdx += 4;
			return this;
		}

		/// <summary>
		/// Reads an Int16 byte length, then that many UTF-8 bytes. The length counts bytes, not
		/// characters, so a five-character string containing one two-byte character has length 6. A
		/// zero length yields an empty string, and a negative length makes the array allocation
		/// throw.
		/// </summary>
		public JEventBuff Get(ref string outbuff)
		{
			short length = 0;
			Get(ref length);
			byte[] array = new byte[length];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = Encoding.UTF8.GetString(array);
			m_nReadIdx += length;
			return this;
		}

		/// <summary>
		/// One byte. ToBoolean gives true for any nonzero value, so only 00 reads as false.
		/// </summary>
		public JEventBuff Get(ref bool outbuff)
		{
			byte[] array = new byte[1];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToBoolean(array, 0);
			m_nReadIdx++;
			return this;
		}

		/// <summary>
		/// Two bytes. Every count and string length in the stream goes through this overload.
		/// </summary>
		public JEventBuff Get(ref short outbuff)
		{
			byte[] array = new byte[2];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToInt16(array, 0);
			m_nReadIdx += 2;
			return this;
		}

		/// <summary>
		/// Eight bytes, decoded in the same platform byte order Put(long) used.
		/// </summary>
		public JEventBuff Get(ref long outbuff)
		{
			byte[] array = new byte[8];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToInt64(array, 0);
			m_nReadIdx += 8;
			return this;
		}

		/// <summary>
		/// Four bytes, read as unsigned, so the high bit is not a sign.
		/// </summary>
		public JEventBuff Get(ref uint outbuff)
		{
			byte[] array = new byte[4];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToUInt32(array, 0);
			m_nReadIdx += 4;
			return this;
		}

		/// <summary>
		/// Two unsigned bytes; the range is 0 to 65535.
		/// </summary>
		public JEventBuff Get(ref ushort outbuff)
		{
			byte[] array = new byte[2];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToUInt16(array, 0);
			m_nReadIdx += 2;
			return this;
		}

		/// <summary>
		/// Reads by index instead of CopyTo, so reading past the end throws
		/// ArgumentOutOfRangeException from the list indexer.
		/// </summary>
		public JEventBuff Get(ref byte outbuff)
		{
			outbuff = m_listBuff[m_nReadIdx];
			m_nReadIdx++;
			return this;
		}

		/// <summary>
		/// Eight bytes as an IEEE double.
		/// </summary>
		public JEventBuff Get(ref double outbuff)
		{
			byte[] array = new byte[8];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToDouble(array, 0);
			m_nReadIdx += 8;
			return this;
		}

		/// <summary>
		/// Decodes the 64-bit value produced by ToBinary in Put(DateTime). That value keeps the
		/// Kind along with the ticks, and FromBinary converts local times through the current time
		/// zone.
		/// </summary>
		public JEventBuff Get(ref DateTime outbuff)
		{
			byte[] array = new byte[8];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = DateTime.FromBinary(BitConverter.ToInt64(array, 0));
			m_nReadIdx += 8;
			return this;
		}

		/// <summary>
		/// Four bytes as an IEEE single, as written by Put(float).
		/// </summary>
		public JEventBuff Get(ref float outbuff)
		{
			byte[] array = new byte[4];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			outbuff = BitConverter.ToSingle(array, 0);
			m_nReadIdx += 4;
			return this;
		}

		/// <summary>
		/// Decodes four bytes as an int and assigns it through the conversion from int to JInt. The
		/// bytes are the same as for Get(ref int).
		/// </summary>
		public JEventBuff Get(ref JInt outbuff)
		{
			int value = 0;
			byte[] array = new byte[4];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			value = BitConverter.ToInt32(array, 0);
			outbuff = value;
			m_nReadIdx += 4;
			return this;
		}

		/// <summary>
		/// Same bytes as Get(ref float), assigned through the float-to-JFloat conversion.
		/// </summary>
		public JEventBuff Get(ref JFloat outbuff)
		{
			float value = 0f;
			byte[] array = new byte[4];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			value = BitConverter.ToSingle(array, 0);
			outbuff = value;
			m_nReadIdx += 4;
			return this;
		}

		/// <summary>
		/// Two bytes decoded as a short, then converted to JShort.
		/// </summary>
		public JEventBuff Get(ref JShort outbuff)
		{
            short value = 0;
			byte[] array = new byte[2];
			m_listBuff.CopyTo(m_nReadIdx, array, 0, array.Length);
			value = BitConverter.ToInt16(array, 0);
			outbuff = value;
			m_nReadIdx += 2;
			return this;
		}

		/// <summary>
		/// One byte, then converted to JByte; reading past the end throws from the indexer.
		/// </summary>
		public JEventBuff Get(ref JByte outbuff)
		{
		    byte value = m_listBuff[m_nReadIdx];
			outbuff = value;
			m_nReadIdx++;
			return this;
		}

		/// <summary>
		/// Appends the four BitConverter bytes in platform byte order. Both ends must share that
		/// order for Get(ref int) to recover the value.
		/// </summary>
		public JEventBuff Put(int inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// Writes the UTF-8 byte count as Int16 before the bytes. Convert.ToInt16 throws
		/// OverflowException above 32767 bytes before anything is appended, and GetBytes throws on
		/// a null string.
		/// </summary>
		public JEventBuff Put(string inbuff)
		{
			byte[] array = Encoding.UTF8.GetBytes(inbuff);
			Put(Convert.ToInt16(array.Length));
			m_listBuff.AddRange(array);
			return this;
		}

		/// <summary>
		/// GetBytes(bool) yields a single byte, 01 or 00.
		/// </summary>
		public JEventBuff Put(bool inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// Two bytes. Counts and string lengths are written through this overload.
		/// </summary>
		public JEventBuff Put(short inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// Eight bytes, platform byte order.
		/// </summary>
		public JEventBuff Put(long inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// Four bytes, unsigned.
		/// </summary>
		public JEventBuff Put(uint inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// Two bytes, unsigned.
		/// </summary>
		public JEventBuff Put(ushort inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// A single Add, with no conversion.
		/// </summary>
		public JEventBuff Put(byte inbuff)
		{
			m_listBuff.Add(inbuff);
			return this;
		}

		/// <summary>
		/// Eight bytes as an IEEE double.
		/// </summary>
		public JEventBuff Put(double inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// Stores the 64-bit ToBinary form rather than bare ticks, so Get(ref DateTime) can restore
		/// the Kind.
		/// </summary>
		public JEventBuff Put(DateTime inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff.ToBinary()));
			return this;
		}

		/// <summary>
		/// Four bytes as an IEEE single.
		/// </summary>
		public JEventBuff Put(float inbuff)
		{
			m_listBuff.AddRange(BitConverter.GetBytes(inbuff));
			return this;
		}

		/// <summary>
		/// Casts to int and reuses Put(int), so JInt is byte-identical to int on the wire. The
		/// JFloat, JShort and JByte overloads below do the same with their primitive types.
		/// </summary>
		public JEventBuff Put(JInt inbuff)
		{
			return Put((int)inbuff);
		}

		public JEventBuff Put(JFloat inbuff)
		{
			return Put((float)inbuff);
		}

		public JEventBuff Put(JShort inbuff)
		{
			return Put((short)inbuff);
		}

		public JEventBuff Put(JByte inbuff)
		{
			return Put((byte)inbuff);
		}
	}
}
