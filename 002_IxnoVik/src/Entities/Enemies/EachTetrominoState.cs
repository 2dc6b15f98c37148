namespace IxnoVik.Entities.Enemies
{
	/// <summary>
	/// The TetrominoState slots the quantic boss forces on its wall tetrominos: OnLineIdle for a
	/// tetromino back on its line (wait), Shake for one pushed off after a hit (away), the two
	/// mini-game setups, and Exploding at the end of the fight (finish).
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
