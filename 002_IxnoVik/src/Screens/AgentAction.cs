namespace IxnoVik.Screens
{
    /// <summary>
    /// State ids of the QuanticBossScreen BigTetrominoAgent that the screen sets itself: Off when
    /// the agent is stopped (ForceState), WaitFinish when the boss fight ends (FinishState). Both
    /// are set with the state change locked.
    /// </summary>
    public enum AgentAction
    {
        Off,
        WaitFinish
    }
}
