using UnityEngine;
using System;

public partial class World : MonoBehaviour {
	/// <summary>
	/// Enum order sets each map's numeric value, so new maps go at the end to keep stored or
	/// transmitted values stable.
	/// </summary>
	public enum MapName {
		None,
		FieldForest,
		FieldForest1,
		FieldForest2,
		FieldCanyon,
		FieldCanyon1,
		FieldCanyon2,
		FieldTown,
		FieldTown1,
		FieldTown2,
		FieldDungeon,
		FieldDungeon1,
		FieldDungeon2,
		FieldCave,
		FieldCave1,
		FieldCave2,
		FieldTutoForest,		// 튜토리얼 전용 맵
		FieldLbyBattleNorA,
		FieldLbyBattleNorB,
		FieldLbyBattleNorC,
		FieldLbyBattleBossA,
		FieldLbyBattleBossB,
		FieldLbyBattleBossC,
		FieldForestRaid,
		FieldCanyonRaid,
		FieldHeltantDef,
	}

	/// <summary>
	/// Max stays last so it equals the count of real types and can size arrays or bound loops.
	/// </summary>
	public enum Type {
		Battle,				// 전투
		LabyrinthField,		// 펫 레이드
		Arena,				// 아레나
		Abyss,				// 보물섬
		MineRob,			// 노동력 약탈
		PVP,				// PVP
		GuildWarPVP,		// 길드전
		Replay,				// 레플레이
		Raid,				// 필드 레이드
		TWR_Battle,			// 결전 PVE
		TWR_Abyss,			// 결전 보물섬
		TWR_MineRob,		// 결전 약탈
		TWR_Arena,			// 결전 아레나
		LettiArena,			// 레티 아레나
		Skirmish,			// 견문 점령전
		LenusAI,			// 렌루스 AI
		GuildRaid,			// 길드 레이드
		HeltantDef,			// 헬탄트 방어전
		WorldRaid,			// 월드 레이드
		EternityForest,		// 영겁의 숲
		Max,
		Adventure = Battle, Stage = Battle,	// the adventure (stage) dungeon is Battle
	}

	// Party slots of a hero group (heroes, heroesEx[i], enemies).
	public enum HERO_IDX { EX_MAX = 3 }

	// Battle time, in tens of seconds, within which replays send time syncs.
	public enum EndTimeAdmit { LIMIT = 18 }

	protected delegate void WorldUpdate();
}
