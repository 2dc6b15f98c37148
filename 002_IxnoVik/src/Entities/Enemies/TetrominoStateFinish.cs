using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// End of the tetromino fight (EachTetrominoState.Exploding): the wall blows up and its blocks
  /// disappear.
  /// </summary>
  public class TetrominoStateFinish : State
  {
    private TetrominoAgent _current_agent;

    public override string GetName()
    {
      return "TetrominoStateFinish";
    }

    public TetrominoStateFinish(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.Finish)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.CanBeTouch = false;
      _current_agent.Explode();
      _current_agent.SetVisible(false);
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
    }
  }
}
