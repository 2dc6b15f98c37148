using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// The wall comes back toward the boss cell by cell, the cell it is on showing the trap texture,
  /// and turns back into a wall once it is next to the boss.
  /// </summary>
  public class TetrominoStateGoBack : State
  {
    private TetrominoAgent _current_agent;
    private bool _moving;

    public override string GetName()
    {
      return "TetrominoStateGoBack";
    }

    public TetrominoStateGoBack(FiniteStateMachine agent)
      : base(agent, (int)TetrominoState.GoBack)
    {
      _current_agent = (TetrominoAgent)Agent;
    }

    public override void Enter()
    {
      _current_agent.EnableWallTexture(false);
      _moving = _current_agent.PepareLerpGoBack();
      _current_agent.UpdateTexture();
    }

    public override void Update()
    {
      _current_agent.UpdateSquarePosition(false);
      if (_current_agent.LerpPosition())
      {
        if (_moving)
        {
          _moving = _current_agent.PepareLerpGoBack();
          _current_agent.UpdateTexture();
        }
        else
        {
          _current_agent.ResetTexture();
          _current_agent.SetStateAndLock((int)TetrominoState.Wall, false);
        }
      }
    }

    public override void Exit()
    {
    }
  }
}
