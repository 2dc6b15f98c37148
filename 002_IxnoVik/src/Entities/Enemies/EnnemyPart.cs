namespace IxnoVik.Entities.Enemies
{
	/// <summary>
	/// Collision sets of an enemy, as given to ActivateCollision. Other is the set a stalactite
	/// launched from above uses (1, as the ice boss passes it).
	/// </summary>
	public static class EnnemyPart
	{
		public const int Other = 1;
	}
}
