using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// Pong phase: the wall is a paddle on its side of the board, following the boss's position along
  /// it.
  /// </summary>
  public class TetrominoStatePong : State
  {
    private TetrominoAgent _current_agent;

    public override string GetName()
    {
      return "TetrominoStatePong";
    }

    public TetrominoStatePong(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Pong)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
    }

    public override void Update()
    {
      _current_agent.UpdatePongWallPosition(false);
    }

    public override void Exit()
    {
    }
  }
}
