namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Slots of Fred's quantic fight in FredBossAgent's state machine, one per FredQuantic* state.
	/// Each is the EnnemyState of the same role: FredBossAI reads the machine's state back as an
	/// EnnemyState, and FredQuanticDead is registered as 29 (EnnemyState.Dead).
	/// </summary>
	public static class Agents
	{
		public const int FredQuanticChasing		= (int)EnnemyState.Chasing;
		public const int FredQuanticWait		= (int)EnnemyState.Waiting;
		public const int FredQuanticPreparing	= (int)EnnemyState.Preparing;
		public const int FredQuanticLaser		= (int)EnnemyState.Laser;
		public const int FredQuanticBounce		= (int)EnnemyState.Bounce;
		public const int FredQuanticNervous		= (int)EnnemyState.Nervous;
		public const int FredQuanticIntro		= (int)EnnemyState.FredQuanticIntro;
		public const int FredQuanticRoomIntro	= (int)EnnemyState.FredQuanticRoomIntro;
		public const int FredQuanticBossIntro	= (int)EnnemyState.FredQuanticBossIntro;
		public const int FredQuanticAiming		= (int)EnnemyState.Aiming;
		public const int FredQuanticReach		= (int)EnnemyState.Reach;
		public const int FredQuanticTeleport	= (int)EnnemyState.Teleport;
		public const int FredQuanticDead		= (int)EnnemyState.Dead;
	}

	/// <summary>
	/// Names the FredQuantic* states use for themselves and for the states they move to; each is
	/// the slot of that state (Agents).
	/// </summary>
	public enum SpecialStates
	{
		CHASING				= Agents.FredQuanticChasing,
		WAIT				= Agents.FredQuanticWait,
		PREPARING			= Agents.FredQuanticPreparing,
		LASER				= Agents.FredQuanticLaser,
		/// <summary>
		/// FredQuanticBounce: Fred loops around the room bouncing off its walls.
		/// </summary>
		LOOPING				= Agents.FredQuanticBounce,
		NERVOUS				= Agents.FredQuanticNervous,
		FQUANTIC_INTRO		= Agents.FredQuanticIntro,
		AIMING				= Agents.FredQuanticAiming,
		REACH				= Agents.FredQuanticReach,
		FQUANTIC_TELEPORT	= Agents.FredQuanticTeleport,
	}
}
