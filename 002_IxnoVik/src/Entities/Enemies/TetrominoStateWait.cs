using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// Idle on the line (EachTetrominoState.OnLineIdle): the wall hovers at the edge as an
  /// untouchable shield (the boss's shield reaction) until the boss orders it back.
  /// </summary>
  public class TetrominoStateWait : State
  {
    private TetrominoAgent _current_agent;

    public override string GetName()
    {
      return "TetrominoStateWait";
    }

    public TetrominoStateWait(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Wait)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.IsInBoundary = false;
      _current_agent.CanBeTouch = false;
    }

    public override void Update()
    {
      _current_agent.UpdateSquarePosition(false);
      if (_current_agent.OrderGoBack)
      {
        _current_agent.SetStateAndLock((int)TetrominoState.GoBack, false);
      }
    }

    public override void Exit()
    {
    }
  }
}
