// Stand-in for the game server: chat's game-TCP side, the voice clips the chat server stores.
using System.Collections.Generic;
using JEvtSys;

namespace Server
{
	/// <summary>A recorded voice clip as Chat_Link_REQ sent it: the lengths and the data, under a link UID.</summary>
	public class VoiceClip
	{
		public List<byte> Lengths;
		public List<byte> Data;
	}

	static class Chat
	{
		static readonly Dictionary<long, VoiceClip> s_clips = new Dictionary<long, VoiceClip>();
		static long s_nextUID = 1;

		/// <summary>Keeps a clip (under Accounts.Sync) and returns its link UID.</summary>
		public static long StoreClip(List<byte> lengths, List<byte> data)
		{
			long uid = s_nextUID++;
			s_clips[uid] = new VoiceClip { Lengths = lengths, Data = data };
			return uid;
		}

		/// <summary>ChatVoiceGet_REQ (long link UID) -> OnChatVoiceGet_ACK (JNetClient.WorldRaidHeltantAcks.cs): the clip's data, then its lengths (VoiceChatPlayer.saveVoice(data, lengths)).</summary>
		[Handler(EEventID.eChatVoiceGet_REQ)]
		static JError ChatVoiceGet(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			VoiceClip clip;
			if (!s_clips.TryGetValue(uid, out clip))
				return JError.eFRET_FAILED;
			c.Ack.Put(clip.Data).Put(clip.Lengths);
			return JError.eFRET_OK;
		}
	}
}
