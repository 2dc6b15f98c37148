namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Second set of names the hand states use for the junk hands' state machine. Each value is
	/// the EnnemyState id the hand state is registered under in JunkHandBossAgent.Init.
	/// </summary>
	public enum JunkHandBossState
	{
		IntroName		= (int)EnnemyState.JunkHandIntro,
		InIntro			= (int)EnnemyState.JunkHandRoomIntro,
		/// <summary>
		/// After the room intro the hands wait, then teleport onto their attack positions.
		/// </summary>
		Left			= (int)EnnemyState.JunkHandWait,
		ToIdle			= (int)EnnemyState.JunkHandWait,
		Shoot			= (int)EnnemyState.JunkHandShoot,
		Preparing		= (int)EnnemyState.JunkHandPreparing,
		Reach			= (int)EnnemyState.JunkHandReach,
		Chasing			= (int)EnnemyState.JunkHandChasing,
		PrepareClap		= (int)EnnemyState.JunkHandPrepareClapping,
		Clap			= (int)EnnemyState.JunkHandClapping,
		/// <summary>
		/// A clap that closed on the player catches him.
		/// </summary>
		Attack			= (int)EnnemyState.JunkHandCaught,
		Disapear		= (int)EnnemyState.JunkHandTeleport,
		/// <summary>
		/// The stunned state: a state entered from here knows it was interrupted by an EMP.
		/// </summary>
		Idle			= (int)EnnemyState.JunkHandEMP,
	}
}
