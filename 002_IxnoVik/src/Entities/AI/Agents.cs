namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Slots of the Fred/Quantic boss states in FredBossAgent.StatesArray, one per state class.
	/// Each slot is the EnnemyState of the same behaviour (FredQuanticDead is built with the id 29,
	/// EnnemyState.Dead), since FredBossAI reads the current state back as an EnnemyState.
	/// </summary>
	public static class Agents
	{
		public const int FredQuanticChasing		= (int)EnnemyState.Chasing;
		public const int FredQuanticWait		= (int)EnnemyState.Waiting;
		public const int FredQuanticPreparing	= (int)EnnemyState.Preparing;
		public const int FredQuanticLaser		= (int)EnnemyState.Laser;
		public const int FredQuanticBounce		= (int)EnnemyState.Bounce;
		public const int FredQuanticNervous		= (int)EnnemyState.Nervous;
		public const int FredQuanticIntro		= (int)EnnemyState.Intro;
		public const int FredQuanticRoomIntro	= (int)EnnemyState.RoomIntro;
		public const int FredQuanticBossIntro	= (int)EnnemyState.BossIntro;
		public const int FredQuanticAiming		= (int)EnnemyState.Aiming;
		public const int FredQuanticReach		= (int)EnnemyState.Reach;
		public const int FredQuanticTeleport	= (int)EnnemyState.Teleport;
		public const int FredQuanticDead		= (int)EnnemyState.Dead;
	}
}
