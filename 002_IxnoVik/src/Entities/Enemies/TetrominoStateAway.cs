using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// Shaking state (EachTetrominoState.Shake) the boss forces on a launched wall: the wall shakes
  /// and goes on sliding away until it reaches the edge of the board.
  /// </summary>
  public class TetrominoStateAway : State
  {
    private TetrominoAgent _current_agent;
    private bool _moving;

    public override string GetName()
    {
      return "TetrominoStateAway";
    }

    public TetrominoStateAway(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Away)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.Launched = false;
      _moving = _current_agent.PrepareLaunchLerp();
    }

    public override void Update()
    {
      _current_agent.UpdateSquarePosition(true);
      if (!_moving)
      {
        _current_agent.SetStateAndLock((int)TetrominoState.Boundary, false);
      }
      else if (_current_agent.LerpPosition())
      {
        _moving = _current_agent.PrepareLaunchLerp();
      }
    }

    public override void Exit()
    {
    }
  }
}
