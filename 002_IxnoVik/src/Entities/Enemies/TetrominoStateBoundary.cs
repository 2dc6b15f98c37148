using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// The wall has reached the edge of the board: it shakes there and reports IsInBoundary until the
  /// boss sets it idle on the line.
  /// </summary>
  public class TetrominoStateBoundary : State
  {
    private TetrominoAgent _current_agent;

    public override string GetName()
    {
      return "TetrominoStateBoundary";
    }

    public TetrominoStateBoundary(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Boundary)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.IsInBoundary = true;
    }

    public override void Update()
    {
      _current_agent.UpdateSquarePosition(true);
    }

    public override void Exit()
    {
    }
  }
}
