namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Slots of the ice boss's state machine (IceBossAgent.Init). Each is the EnnemyState of the
	/// same role, because IceBossAI reads the machine's current state back as an EnnemyState
	/// (Chasing, EMP, Dodging, Hooking, Dead).
	/// </summary>
	public enum IceBossEnums
	{
		STATE_ROOM_INTRO	= (int)EnnemyState.RoomIntro,
		STATE_BOSS_INTRO	= (int)EnnemyState.BossIntro,
		STATE_INTRO			= (int)EnnemyState.Intro,
		STATE_PREPARE_BAIT	= (int)EnnemyState.Preparing,
		STATE_CHASE			= (int)EnnemyState.Chasing,
		STATE_HOOK			= (int)EnnemyState.Hooking,
		STATE_WAIT			= (int)EnnemyState.Waiting,
		STATE_EVADE			= (int)EnnemyState.Evading,
		STATE_WANDER		= (int)EnnemyState.Wander,
		STATE_TELEPORT		= (int)EnnemyState.Teleport,
		STATE_STUCK			= (int)EnnemyState.Stuck,
		STATE_NERVOUS		= (int)EnnemyState.Nervous,
		STATE_REACH			= (int)EnnemyState.Reach,
		STATE_HIDING		= (int)EnnemyState.Hiding,
		STATE_DODGE			= (int)EnnemyState.Dodging,
		STATE_DEAD			= (int)EnnemyState.Dead,
		STATE_EMP			= (int)EnnemyState.EMP,
	}

	/// <summary>
	/// Names the ice boss's states use for themselves and for the states they move to, by what
	/// the boss does in them. Each is the slot its state is registered in (IceBossEnums).
	/// </summary>
	public enum IceStateType
	{
		ROOM_INTRO		= (int)IceBossEnums.STATE_ROOM_INTRO,
		BOSS_INTRO		= (int)IceBossEnums.STATE_BOSS_INTRO,
		INTRO			= (int)IceBossEnums.STATE_INTRO,
		PREPARE			= (int)IceBossEnums.STATE_PREPARE_BAIT,
		CHASE			= (int)IceBossEnums.STATE_CHASE,
		/// <summary>
		/// IceHook: the boss spins its hooked clones around it.
		/// </summary>
		ROTATE_CHASE	= (int)IceBossEnums.STATE_HOOK,
		HOOK			= (int)IceBossEnums.STATE_HOOK,
		/// <summary>
		/// IceWait: the boss waits while the player kills its clones.
		/// </summary>
		KILL_CLONE		= (int)IceBossEnums.STATE_WAIT,
		HIDE			= (int)IceBossEnums.STATE_EVADE,
		CHASE_AIM		= (int)IceBossEnums.STATE_WANDER,
		TELEPORT		= (int)IceBossEnums.STATE_TELEPORT,
		EVOLUTION		= (int)IceBossEnums.STATE_STUCK,
		EVOLUTION2		= (int)IceBossEnums.STATE_REACH,
		BOSSATTACK		= (int)IceBossEnums.STATE_NERVOUS,
		REGEN_LIFE		= (int)IceBossEnums.STATE_HIDING,
		LOOSE_AIM		= (int)IceBossEnums.STATE_DODGE,
	}
}
