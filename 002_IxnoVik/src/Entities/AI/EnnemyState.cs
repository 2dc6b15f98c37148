namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Numbering starts at 1, so a default zero value matches no state.
	/// </summary>
	public enum EnnemyState
	{
		Chasing				= 1,
		Caught				= 2,
		Wander				= 3,
		Evading				= 4,
		Dodging				= 5,
		Think				= 6,
		Shoot				= 7,
		EMP					= 8,
		Exiting				= 9,
		Waiting				= 10,
		Preparing			= 11,
		Laser				= 12,
		Bounce				= 13,
		Stuck				= 14,
		Nervous				= 15,
		Pause				= 16,
		Intro				= 17,
		RoomIntro			= 18,
		BossIntro			= 19,
		Aiming				= 20,
		PrepareHooking		= 21,
		Hooking				= 22,
		Reach				= 23,
		PrepareClaping		= 24,
		Claping				= 25,
		Teleport			= 26,
		Crush				= 27,
		Hiding				= 28,
		Dead				= 29,

		// Falling is a state of its own. The other names below are the ids that some boss
		// machines give the states above; each is the value of the state it stands for.
		Falling				= 30,

		EN_STATE_DEAD			= Dead,

		FredQuanticIntro		= Intro,
		FredQuanticRoomIntro	= RoomIntro,
		FredQuanticBossIntro	= BossIntro,

		JunkHandIntro			= Intro,
		JunkHandRoomIntro		= RoomIntro,
		JunkHandWait			= Waiting,
		JunkHandPreparing		= Preparing,
		JunkHandReach			= Reach,
		JunkHandChasing			= Chasing,
		JunkHandPrepareClapping	= PrepareClaping,
		JunkHandClapping		= Claping,
		JunkHandCaught			= Caught,
		JunkHandCrush			= Crush,
		JunkHandShoot			= Shoot,
		JunkHandTeleport		= Teleport,
		JunkHandEMP				= EMP,
		JunkHandDead			= Dead,
	}
}
