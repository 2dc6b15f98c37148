namespace IxnoVik.Screens
{
    /// <summary>
    /// States the quantic boss screen locks its checkerboard agent (BigTetrominoAgent) in.
    /// </summary>
    public enum AgentAction
    {
        Off = (int)IxnoVik.Entities.Enemies.BigTetrominoState.Stand,
        WaitFinish = (int)IxnoVik.Entities.Enemies.BigTetrominoState.Finish
    }
}
