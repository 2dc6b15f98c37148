using IxnoVik.Entities.AI;
using IxnoVik.Screens;

namespace IxnoVik.Entities.Enemies
{
  /// <summary>
  /// State machine of the quantic boss room's checkerboard (the big tetrominos). The screen
  /// updates it only while the boss of the first phase is alive: it starts in Init, runs in Wait
  /// once the fight is ready, and the screen locks it Off or, when the boss dies, in WaitFinish
  /// (AgentAction).
  /// </summary>
  public class BigTetrominoAgent : FiniteStateMachine
  {
    public QuanticBossScreen BossGM;

    public BigTetrominoAgent(QuanticBossScreen screen)
    {
      this.BossGM = screen;
    }

    public void Init()
    {
      StatesArray[(int)BigTetrominoState.Init] = new BigTetrominoStateInit(this);
      StatesArray[(int)BigTetrominoState.Wait] = new BigTetrominoStateWait(this);
      StatesArray[(int)BigTetrominoState.Stand] = new BigTetrominoStateStand(this);
      StatesArray[(int)BigTetrominoState.Finish] = new BigTetrominoStateFinish(this);
      this.FirstInit((int)BigTetrominoState.Init, 0.0f);
    }

    /// <summary>
    /// Drops the states; the agent does nothing afterwards.
    /// </summary>
    public void Destroy()
    {
      for (int i = 0; i < StatesArray.Length; i++)
      {
        StatesArray[i] = null;
      }
      this.Reset();
    }
  }

  /// <summary>
  /// Waits for the screen to declare the fight ready.
  /// </summary>
  public class BigTetrominoStateInit : State
  {
    private BigTetrominoAgent _current_agent;

    public override string GetName() { return "BigTetrominoStateInit"; }

    public BigTetrominoStateInit(FiniteStateMachine agent)
      : base(agent, (int)BigTetrominoState.Init)
    {
      _current_agent = (BigTetrominoAgent)Agent;
    }

    public override void Enter() { }

    public override void Update()
    {
      if (_current_agent.BossGM.IsReady)
      {
        _current_agent.SetState((int)BigTetrominoState.Wait);
      }
    }

    public override void Exit() { }
  }

  /// <summary>
  /// Running state while the fight goes on: the board itself is driven by the boss's AI and the
  /// squares, so the agent only waits to be switched off.
  /// </summary>
  public class BigTetrominoStateWait : State
  {
    public override string GetName() { return "BigTetrominoStateWait"; }

    public BigTetrominoStateWait(FiniteStateMachine agent)
      : base(agent, (int)BigTetrominoState.Wait)
    {
    }

    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
  }

  /// <summary>
  /// AgentAction.Off: locked still by the screen.
  /// </summary>
  public class BigTetrominoStateStand : State
  {
    public override string GetName() { return "BigTetrominoStateStand"; }

    public BigTetrominoStateStand(FiniteStateMachine agent)
      : base(agent, (int)BigTetrominoState.Stand)
    {
    }

    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
  }

  /// <summary>
  /// AgentAction.WaitFinish: the boss is dead; locked until the screen moves on.
  /// </summary>
  public class BigTetrominoStateFinish : State
  {
    public override string GetName() { return "BigTetrominoStateFinish"; }

    public BigTetrominoStateFinish(FiniteStateMachine agent)
      : base(agent, (int)BigTetrominoState.Finish)
    {
    }

    public override void Enter() { }
    public override void Update() { }
    public override void Exit() { }
  }
}
