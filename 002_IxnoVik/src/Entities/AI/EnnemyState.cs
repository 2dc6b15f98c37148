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

		// The junk boss's hands index their state machine with these names; each is the generic
		// state of the same role, so ids written either way (e.g. a teleport followed by
		// EnnemyState.Crush) reach the same hand state.
		JunkHandChasing			= Chasing,
		JunkHandCaught			= Caught,
		JunkHandWait			= Waiting,
		JunkHandShoot			= Shoot,
		JunkHandEMP				= EMP,
		JunkHandPreparing		= Preparing,
		JunkHandIntro			= Intro,
		JunkHandRoomIntro		= RoomIntro,
		JunkHandReach			= Reach,
		JunkHandPrepareClapping	= PrepareClaping,
		JunkHandClapping		= Claping,
		JunkHandTeleport		= Teleport,
		JunkHandCrush			= Crush,
		JunkHandDead			= Dead,

		// Falling is a state of its own. The names below are the ids that other boss machines give
		// the states above; each is the value of the state it stands for.
		Falling					= 30,

		EN_STATE_DEAD			= Dead,

		FredQuanticIntro		= Intro,
		FredQuanticRoomIntro	= RoomIntro,
		FredQuanticBossIntro	= BossIntro,
	}
}
