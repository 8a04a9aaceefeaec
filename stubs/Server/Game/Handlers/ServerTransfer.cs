// Stand-in for the game server: moving an account to another server with a server transfer item. The servers are the worlds of the web stand-in's server list, all served by this one game server.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The server (world) the account plays on: the server list's last server of its login.</summary>
		public short World = Ports.ServerUID;
	}

	static class ServerTransfer
	{
		/// <summary>The consume item id of a server transfer item the account holds (0 = none).</summary>
		static short Item(Account a)
		{
			foreach (JConsumeItemInfo i in a.Data.m_dictComsumeItem.Values)
				if (i.m_nConsumeItemCnt > 0 && Sheets.Find("ConsumeItem", "ConsumeItemID", i.m_sConsumeItemID.ToString()).Int("Type") == (int)EConsumeItemType.eServerTransfer)
					return i.m_sConsumeItemID;
			return 0;
		}

		/// <summary>ServerTransferList_REQ -> OnServerTransferList_ACK (JNetClient.ForestFriendAcks.cs): the servers the account may move to (every world but its own; none without a transfer item), and its own.</summary>
		[Handler(EEventID.eServerTransferList_REQ)]
		static JError ServerTransferList(Call c)
		{
			List<short> list = new List<short>();
			for (short id = Ports.ServerUID; id <= Ports.Worlds && Item(c.Account) > 0; id++)
				if (id != c.Account.World)
					list.Add(id);
			c.Ack.Put(list).Put((int)c.Account.World);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// ServerTransfer_REQ (server) -> OnServerTransfer_ACK (JNetClient.ForestFriendAcks.cs): a transfer item
		/// moves the account to another world; a guild member must leave the guild first. The
		/// client restarts and logs in on its new server (the server list names it last).
		/// </summary>
		[Handler(EEventID.eServerTransfer_REQ)]
		static JError Transfer(Call c)
		{
			short world = 0;
			c.Req.Get(ref world);
			short item = Item(c.Account);
			if (world < Ports.ServerUID || world > Ports.Worlds || world == c.Account.World || item == 0)
				return JError.eFRET_FAILED;
			if (Guild.Of(c.Account) != null)
				return JError.eFRER_NOT_PERMITTED_SERVER_TRANSFER_BECAUSEOF_GUILD;
			Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, item, 1, null);
			c.Account.World = world;
			c.Ack.Put(world).Put(0);
			return JError.eFRET_OK;
		}
	}
}
