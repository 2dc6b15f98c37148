namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Ids the ice boss states give themselves and use for their transitions. Each id is the
	/// IceBossEnums slot holding the state class that carries it (IceStuck is EVOLUTION, IceReach
	/// EVOLUTION2, IceNervous BOSSATTACK...). HOOK, only compared with PreviousState, is the slot of
	/// IceHook, like ROTATE_CHASE.
	/// </summary>
	public enum IceStateType
	{
		CHASE			= (int)IceBossEnums.STATE_CHASE,			// IceChase
		CHASE_AIM		= (int)IceBossEnums.STATE_WANDER,		// IceWander
		HIDE			= (int)IceBossEnums.STATE_EVADE,			// IceEvade
		LOOSE_AIM		= (int)IceBossEnums.STATE_DODGE,			// IceDodging
		KILL_CLONE		= (int)IceBossEnums.STATE_WAIT,			// IceWait
		PREPARE			= (int)IceBossEnums.STATE_PREPARE_BAIT,	// IcePrepare
		EVOLUTION		= (int)IceBossEnums.STATE_STUCK,			// IceStuck
		BOSSATTACK		= (int)IceBossEnums.STATE_NERVOUS,		// IceNervous
		INTRO			= (int)IceBossEnums.STATE_INTRO,			// IceIntro
		ROOM_INTRO		= (int)IceBossEnums.STATE_ROOM_INTRO,	// IceRoomIntro
		BOSS_INTRO		= (int)IceBossEnums.STATE_BOSS_INTRO,	// IceBossIntro
		ROTATE_CHASE	= (int)IceBossEnums.STATE_HOOK,			// IceHook
		HOOK			= (int)IceBossEnums.STATE_HOOK,
		EVOLUTION2		= (int)IceBossEnums.STATE_REACH,			// IceReach
		TELEPORT		= (int)IceBossEnums.STATE_TELEPORT,		// IceTeleport
		REGEN_LIFE		= (int)IceBossEnums.STATE_HIDING,		// IceHiding
	}
}
