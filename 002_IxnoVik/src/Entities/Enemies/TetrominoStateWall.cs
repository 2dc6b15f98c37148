using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// The wall guards its side of the boss and follows it. Shots on it add up in LifeLost; once they
  /// reach PUSH_LIFE the wall is pushed away (Launch). Walls are not pushed while the boss plays
  /// pac-man or pong.
  /// </summary>
  public class TetrominoStateWall : State
  {
    private TetrominoAgent _current_agent;
    private const float PUSH_LIFE = 30.0f;

    public override string GetName()
    {
      return "TetrominoStateWall";
    }

    public TetrominoStateWall(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Wall)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.IsBack = true;
      _current_agent.IsReady = true;
      _current_agent.Launched = false;
      _current_agent.IsInBoundary = false;
      _current_agent.CanBeTouch = true;
      _current_agent.LifeLost = 0.0f;
      _current_agent.EnableWallTexture(false);
      _current_agent.RestoreZ();
    }

    public override void Update()
    {
      _current_agent.UpdateSquareWallPosition(false);
      if (_current_agent.LifeLost >= PUSH_LIFE && !_current_agent.BossAI.PacmanMode && !_current_agent.BossAI.PongMode)
      {
        _current_agent.SetStateAndLock((int)TetrominoState.Launch, false);
      }
    }

    public override void Exit()
    {
    }
  }
}
