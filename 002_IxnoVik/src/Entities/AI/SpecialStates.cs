namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// State ids of the Fred/Quantic boss machine (FredBossAgent). Each id is the EnnemyState of the
	/// same behaviour, which FredBossAI reads back from the machine's current state, and equals the
	/// matching Agents slot.
	/// </summary>
	public enum SpecialStates
	{
		CHASING				= (int)EnnemyState.Chasing,
		WAIT				= (int)EnnemyState.Waiting,
		PREPARING			= (int)EnnemyState.Preparing,
		LASER				= (int)EnnemyState.Laser,
		LOOPING				= (int)EnnemyState.Bounce,
		NERVOUS				= (int)EnnemyState.Nervous,
		FQUANTIC_INTRO		= (int)EnnemyState.Intro,
		AIMING				= (int)EnnemyState.Aiming,
		REACH				= (int)EnnemyState.Reach,
		FQUANTIC_TELEPORT	= (int)EnnemyState.Teleport,
	}
}
