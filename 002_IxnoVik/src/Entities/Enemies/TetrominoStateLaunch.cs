using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// The pushed wall folds into a square and slides away from the boss cell by cell across the
  /// checkerboard until it reaches the edge of the board, where it hovers. It stays Launched until
  /// the boss notices it (it then switches the wall to its shaking state).
  /// </summary>
  public class TetrominoStateLaunch : State
  {
    private TetrominoAgent _current_agent;
    private bool _moving;

    public override string GetName()
    {
      return "TetrominoStateLaunch";
    }

    public TetrominoStateLaunch(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Launch)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.IsBack = false;
      _current_agent.IsReady = false;
      _current_agent.Launched = true;
      _current_agent.CanBeTouch = false;
      _current_agent.LifeLost = 0.0f;
      _current_agent.EnableWallTexture(true);
      // The push starts from the boss's own cell.
      _current_agent.Index = _current_agent.BossAI.AI_Index;
      _moving = _current_agent.PrepareLaunchLerp();
    }

    public override void Update()
    {
      _current_agent.UpdateSquarePosition(false);
      if (_moving && _current_agent.LerpPosition())
      {
        _moving = _current_agent.PrepareLaunchLerp();
      }
    }

    public override void Exit()
    {
    }
  }
}
