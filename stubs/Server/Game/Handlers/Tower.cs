// Stand-in for the game server: tower requests (tower job).
using JClass;
using JEvtSys;

namespace Server
{
	static class Tower
	{
		/// <summary>Tower_Enter_REQ (JNetClient.TowerEnter) -> OnTower_Enter_ACK (JNetClient.7.cs): no floor climbed today; the client then enters floor 1.</summary>
		[Handler(EEventID.eTower_Enter_REQ)]
		static JError TowerEnter(Call c)
		{
			c.Ack.Put(new JTowerMyInfo()).Put(new JTowerFloorMyInfo());
			return JError.eFRET_OK;
		}

		/// <summary>Tower_Floor_Enter_REQ (byte floor) -> OnTower_Floor_Enter_ACK (JNetClient.7.cs): the floor, not yet tried.</summary>
		[Handler(EEventID.eTower_Floor_Enter_REQ)]
		static JError TowerFloorEnter(Call c)
		{
			byte floor = 0;
			c.Req.Get(ref floor);
			JTowerFloorMyInfo info = new JTowerFloorMyInfo();
			info.m_byFloor = floor;
			c.Ack.Put(floor).Put(info);
			return JError.eFRET_OK;
		}
	}
}
