using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// The head makes its entrance with a hop onto its starting place (LerpPositionPlacing arcs it
    /// up and down and switches its collision back on when it lands), shakes the camera, then lets
    /// the hands start their own intro.
    /// </summary>
    class JunkBossIntro : State
    {
        const float PLACING_VELOCITY = 0.75f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkBossIntro";
        }

        public JunkBossIntro(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkBossIntro)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
            _current_agent.AI.LerpVelocity = PLACING_VELOCITY;
            _current_agent.AI.PrepareLerp(_current_agent.AI.Boss.InitialPosition);
        }

        public override void Update()
        {
            if (_current_agent.AI.LerpPositionPlacing())
            {
                _current_agent.AI.BossGM.CameraShake = 0.5f;
                _current_agent.AI.BossGM.CameraShakePower = 0.25f;
                _current_agent.AI.BossGM.LaunchHandIntro = true;
                _current_agent.SetState((int)JunkBossAgent.States.JunkIntro);
            }
        }

        public override void Exit()
        {
        }
    }
}
