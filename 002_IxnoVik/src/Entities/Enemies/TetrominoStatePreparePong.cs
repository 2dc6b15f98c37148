using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// Entered when the boss turns into the pong ball (EachTetrominoState.PongReady): the wall
  /// appears beyond its side of the board and slides in to its pong position, then reports
  /// IsPongWallReady.
  /// </summary>
  public class TetrominoStatePreparePong : State
  {
    private TetrominoAgent _current_agent;

    public override string GetName()
    {
      return "TetrominoStatePreparePong";
    }

    public TetrominoStatePreparePong(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.PreparePong)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.IsPongWallReady = false;
      _current_agent.CanBeTouch = false;
      _current_agent.UpdatePreparePongWallPosition();
    }

    public override void Update()
    {
      if (_current_agent.LerpWallPosition())
      {
        _current_agent.IsPongWallReady = true;
        _current_agent.SetStateAndLock((int)TetrominoState.Pong, false);
      }
    }

    public override void Exit()
    {
    }
  }
}
