using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// First state of a wall: it waits for the quantic boss to be ready, then its four blocks drop
  /// one by one from high above onto their places around the boss. Agent.Init starts the machine
  /// before it gives the agent its boss and blocks, so nothing is touched before the first update.
  /// </summary>
  public class TetrominoStateInit : State
  {
    private TetrominoAgent _current_agent;
    private bool _dropping;

    public override string GetName()
    {
      return "TetrominoStateInit";
    }

    public TetrominoStateInit(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Init)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _dropping = false;
    }

    public override void Update()
    {
      if (!_dropping)
      {
        if (!_current_agent.BossAI.BossGM.IsReady)
        {
          return;
        }
        _current_agent.Prepare();
        _current_agent.PrepareToGetDown();
        _dropping = true;
      }
      _current_agent.UpdateSquareWallPosition(false);
      if (_current_agent.LerpPositionZ(30.0f, 0.25f))
      {
        _current_agent.IsReady = true;
        _current_agent.SetStateAndLock((int)TetrominoState.Wall, false);
      }
    }

    public override void Exit()
    {
    }
  }
}
