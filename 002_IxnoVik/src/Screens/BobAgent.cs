using FlatRedBall;
using Microsoft.Xna.Framework;

using IxnoVik.Entities.AI;

namespace IxnoVik.Screens
{
    /// <summary>
    /// Animates Bob, the ship of the main menu. It waits in Wait while the menu is used; the menu
    /// sets Fly when a story game is started (Continue tells a resumed game from a new one). Bob
    /// then flies forward, rolls, shakes and goes off screen. A new game plays the intro video and
    /// then launches the first room; a resumed game goes straight back to its quick save. The state
    /// ids are the Bob_State values.
    /// </summary>
    public class BobAgent : FiniteStateMachine
    {
        /// <summary>
        /// True when the game to start is the quick save of the selected slot.
        /// </summary>
        public bool Continue;
        public SplashScreen CurrentScreen;

        public BobAgent(SplashScreen splash_screen)
        {
            CurrentScreen = splash_screen;
            Continue = false;
        }

        public void Init()
        {
            StatesArray[(int)Bob_State.Wait] = new BobWait(this);
            StatesArray[(int)Bob_State.Fly] = new BobFly(this);
            StatesArray[(int)Bob_State.Roll] = new BobRoll(this);
            StatesArray[(int)Bob_State.Shake] = new BobShake(this);
            StatesArray[(int)Bob_State.Go] = new BobGo(this);
            StatesArray[(int)Bob_State.PlayIntro] = new BobPlayIntro(this);
            StatesArray[(int)Bob_State.Done] = new BobDone(this);

            FirstInit((int)Bob_State.Wait, 0f);
        }
    }

    /// <summary>
    /// Bob stays where the menu placed him.
    /// </summary>
    class BobWait : State
    {
        public BobWait(FiniteStateMachine agent) : base(agent, (int)Bob_State.Wait)
        {
        }

        public override string GetName()
        {
            return "Wait";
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

    /// <summary>
    /// Bob moves a short way forward, along the model's up axis (the reactor pushes down).
    /// </summary>
    class BobFly : State
    {
        const float DURATION = 1f;
        const float DISTANCE = 2f;

        BobAgent _current_agent;
        Vector3 _start;
        Vector3 _destination;

        public BobFly(FiniteStateMachine agent) : base(agent, (int)Bob_State.Fly)
        {
            _current_agent = (Agent as BobAgent);
        }

        public override string GetName()
        {
            return "Fly";
        }

        public override void Enter()
        {
            SplashScreen screen = _current_agent.CurrentScreen;
            _start = screen.Bob.Position;
            _destination = _start + DISTANCE * screen.Bob.CurrentSPGModel.Transform.Up;
        }

        public override void Update()
        {
            float amount = MathHelper.Clamp(_current_agent.GetTimeElapsedInCurState() / DURATION, 0f, 1f);
            _current_agent.CurrentScreen.MoveBob(_start, _destination, amount);

            if (amount >= 1f)
                _current_agent.SetState((int)Bob_State.Roll);
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// One full turn around the model's forward axis.
    /// </summary>
    class BobRoll : State
    {
        const float DURATION = 0.6f;

        BobAgent _current_agent;
        float _start_rotation;

        public BobRoll(FiniteStateMachine agent) : base(agent, (int)Bob_State.Roll)
        {
            _current_agent = (Agent as BobAgent);
        }

        public override string GetName()
        {
            return "Roll";
        }

        public override void Enter()
        {
            _start_rotation = _current_agent.CurrentScreen.Bob.RotationY;
        }

        public override void Update()
        {
            float amount = MathHelper.Clamp(_current_agent.GetTimeElapsedInCurState() / DURATION, 0f, 1f);
            _current_agent.CurrentScreen.Bob.RotationY = _start_rotation + amount * MathHelper.TwoPi;

            if (amount >= 1f)
                _current_agent.SetState((int)Bob_State.Shake);
        }

        public override void Exit()
        {
            // A full turn ends where it began.
            _current_agent.CurrentScreen.Bob.RotationY = _start_rotation;
        }
    }

    /// <summary>
    /// Bob shakes in place while the reactor charges.
    /// </summary>
    class BobShake : State
    {
        const float DURATION = 0.5f;

        BobAgent _current_agent;
        Vector3 _position;

        public BobShake(FiniteStateMachine agent) : base(agent, (int)Bob_State.Shake)
        {
            _current_agent = (Agent as BobAgent);
        }

        public override string GetName()
        {
            return "Shake";
        }

        public override void Enter()
        {
            _position = _current_agent.CurrentScreen.Bob.Position;
        }

        public override void Update()
        {
            // ShakeBob jitters around the position it is given, so Bob does not drift.
            _current_agent.CurrentScreen.ShakeBob(_position);

            if (_current_agent.GetTimeElapsedInCurState() >= DURATION)
                _current_agent.SetState((int)Bob_State.Go);
        }

        public override void Exit()
        {
            _current_agent.CurrentScreen.Bob.Position = _position;
        }
    }

    /// <summary>
    /// Bob speeds away along his forward axis until he is off screen. A new game then plays the
    /// intro; a resumed game is started at once.
    /// </summary>
    class BobGo : State
    {
        const float DURATION = 1f;
        const float DISTANCE = 60f;

        BobAgent _current_agent;
        Vector3 _start;
        Vector3 _destination;

        public BobGo(FiniteStateMachine agent) : base(agent, (int)Bob_State.Go)
        {
            _current_agent = (Agent as BobAgent);
        }

        public override string GetName()
        {
            return "Go";
        }

        public override void Enter()
        {
            SplashScreen screen = _current_agent.CurrentScreen;
            _start = screen.Bob.Position;
            _destination = _start + DISTANCE * screen.Bob.CurrentSPGModel.Transform.Up;
        }

        public override void Update()
        {
            float amount = MathHelper.Clamp(_current_agent.GetTimeElapsedInCurState() / DURATION, 0f, 1f);
            // Squared, so Bob starts slowly and accelerates.
            _current_agent.CurrentScreen.MoveBob(_start, _destination, amount * amount);

            if (amount >= 1f)
            {
                if (_current_agent.Continue)
                    _current_agent.SetState((int)Bob_State.Done);
                else
                    _current_agent.SetState((int)Bob_State.PlayIntro);
            }
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// Plays the intro video of a new game; pressing Valid stops it early.
    /// </summary>
    class BobPlayIntro : State
    {
        BobAgent _current_agent;

        public BobPlayIntro(FiniteStateMachine agent) : base(agent, (int)Bob_State.PlayIntro)
        {
            _current_agent = (Agent as BobAgent);
        }

        public override string GetName()
        {
            return "PlayIntro";
        }

        public override void Enter()
        {
            _current_agent.CurrentScreen.PlayIntro();
        }

        public override void Update()
        {
            if (_current_agent.CurrentScreen.VideoFinished())
                _current_agent.SetState((int)Bob_State.Done);
        }

        public override void Exit()
        {
        }
    }

    /// <summary>
    /// Starts the game: the quick save of the slot, or a new game in the first room.
    /// </summary>
    class BobDone : State
    {
        BobAgent _current_agent;

        public BobDone(FiniteStateMachine agent) : base(agent, (int)Bob_State.Done)
        {
            _current_agent = (Agent as BobAgent);
        }

        public override string GetName()
        {
            return "Done";
        }

        public override void Enter()
        {
            if (_current_agent.Continue)
                _current_agent.CurrentScreen.ContinueGame();
            else
                _current_agent.CurrentScreen.LaunchGame();
        }

        public override void Update()
        {
        }

        public override void Exit()
        {
        }
    }
}
