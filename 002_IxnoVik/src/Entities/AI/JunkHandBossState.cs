namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Ids the junk boss hand states give themselves and use for their transitions. Each id is the
	/// EnnemyState.JunkHand* slot of JunkHandBossAgent holding the state it leads to. Idle, only
	/// compared with PreviousState, is the EMP stun (after which a state resumes "interrupted");
	/// ToIdle and Left go to JunkHandWait, Disapear to JunkHandTeleport and Attack, after a
	/// successful clap, to JunkHandCaught.
	/// </summary>
	public enum JunkHandBossState
	{
		Chasing		= (int)EnnemyState.JunkHandChasing,
		Idle		= (int)EnnemyState.JunkHandEMP,
		ToIdle		= (int)EnnemyState.JunkHandWait,
		Left		= (int)EnnemyState.JunkHandWait,
		Shoot		= (int)EnnemyState.JunkHandShoot,
		Preparing	= (int)EnnemyState.JunkHandPreparing,
		IntroName	= (int)EnnemyState.JunkHandIntro,
		InIntro		= (int)EnnemyState.JunkHandRoomIntro,
		Reach		= (int)EnnemyState.JunkHandReach,
		PrepareClap	= (int)EnnemyState.JunkHandPrepareClapping,
		Clap		= (int)EnnemyState.JunkHandClapping,
		Attack		= (int)EnnemyState.JunkHandCaught,
		Disapear	= (int)EnnemyState.JunkHandTeleport,
	}
}
