using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// Pac-man phase: the boss places the blocks itself, so the wall does nothing.
  /// </summary>
  public class TetrominoStatePacman : State
  {
    private TetrominoAgent _current_agent;

    public override string GetName()
    {
      return "TetrominoStatePacman";
    }

    public TetrominoStatePacman(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Pacman)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
    }
  }
}
