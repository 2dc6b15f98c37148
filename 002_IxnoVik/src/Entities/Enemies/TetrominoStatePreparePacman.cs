using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// Entered when the boss turns into pac-man (EachTetrominoState.PacmanReady): the wall stops
  /// guarding, arms its blocks for the one-by-one drop the boss plays with PlacePacman, then lets
  /// the boss move them.
  /// </summary>
  public class TetrominoStatePreparePacman : State
  {
    private TetrominoAgent _current_agent;

    public override string GetName()
    {
      return "TetrominoStatePreparePacman";
    }

    public TetrominoStatePreparePacman(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.PreparePacman)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.Launched = false;
      _current_agent.IsInBoundary = false;
      _current_agent.CanBeTouch = false;
      _current_agent.IsInSquareMode = false;
      _current_agent.PrepareToGetDown();
    }

    public override void Update()
    {
      _current_agent.SetStateAndLock((int)TetrominoState.Pacman, false);
    }

    public override void Exit()
    {
    }
  }
}
