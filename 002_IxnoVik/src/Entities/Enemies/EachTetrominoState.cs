namespace IxnoVik.Entities.Enemies
{
	/// <summary>
	/// States the quantic boss forces on its tetromino walls, named for what they mean to the
	/// boss. Each is the TetrominoState the wall's state machine registers for it.
	/// </summary>
	public enum EachTetrominoState
	{
		OnLineIdle		= (int)TetrominoState.Wait,
		Shake			= (int)TetrominoState.Away,
		PacmanReady		= (int)TetrominoState.PreparePacman,
		PongReady		= (int)TetrominoState.PreparePong,
		Exploding		= (int)TetrominoState.Finish
	}
}
