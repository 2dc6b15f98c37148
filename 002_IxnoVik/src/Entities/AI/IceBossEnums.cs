namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Slots of the ice boss states in IceBossAgent.StatesArray. Each slot is the EnnemyState of the
	/// same behaviour, since IceBossAI reads the current state back as an EnnemyState (Dead,
	/// Dodging, Hooking, Chasing...).
	/// </summary>
	public enum IceBossEnums
	{
		STATE_CHASE			= (int)EnnemyState.Chasing,
		STATE_WANDER		= (int)EnnemyState.Wander,
		STATE_EVADE			= (int)EnnemyState.Evading,
		STATE_DODGE			= (int)EnnemyState.Dodging,
		STATE_EMP			= (int)EnnemyState.EMP,
		STATE_WAIT			= (int)EnnemyState.Waiting,
		STATE_PREPARE_BAIT	= (int)EnnemyState.Preparing,
		STATE_STUCK			= (int)EnnemyState.Stuck,
		STATE_NERVOUS		= (int)EnnemyState.Nervous,
		STATE_INTRO			= (int)EnnemyState.Intro,
		STATE_ROOM_INTRO	= (int)EnnemyState.RoomIntro,
		STATE_BOSS_INTRO	= (int)EnnemyState.BossIntro,
		STATE_HOOK			= (int)EnnemyState.Hooking,
		STATE_REACH			= (int)EnnemyState.Reach,
		STATE_TELEPORT		= (int)EnnemyState.Teleport,
		STATE_HIDING		= (int)EnnemyState.Hiding,
		STATE_DEAD			= (int)EnnemyState.Dead,
	}
}
