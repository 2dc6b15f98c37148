namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Slots of the volcano boss states in VolcanoBossAgent.StatesArray. Each slot is the
	/// EnnemyState of the same behaviour, since VolcanoBossAI reads the current state back as an
	/// EnnemyState (Bounce, Shoot, EMP, Dead).
	/// </summary>
	public static class VolcanoStateTag
	{
		public const int Chase		= (int)EnnemyState.Chasing;
		public const int Think		= (int)EnnemyState.Think;
		public const int Shoot		= (int)EnnemyState.Shoot;
		public const int Emp		= (int)EnnemyState.EMP;
		public const int Preparing	= (int)EnnemyState.Preparing;
		public const int Laser		= (int)EnnemyState.Laser;
		public const int Bounce		= (int)EnnemyState.Bounce;
		public const int Stuck		= (int)EnnemyState.Stuck;
		public const int Nervous	= (int)EnnemyState.Nervous;
		public const int Pause		= (int)EnnemyState.Pause;
		public const int Intro		= (int)EnnemyState.Intro;
		public const int RoomIntro	= (int)EnnemyState.RoomIntro;
		public const int BossIntro	= (int)EnnemyState.BossIntro;
		public const int Dead		= (int)EnnemyState.Dead;
	}
}
