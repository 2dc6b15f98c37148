/*
 * Carries out the ram that JunkPrepareHooking wound up. Enter turns the laser off and starts a
 * lerp toward Boss.LaserTarget at HOOKING_VELOCITY. When LerpPosition returns true, Update shakes
 * the camera, plays an explosion at the head's position and switches to JunkNervous.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// The ram: the head rushes to the point its laser locked on and hits the floor there, shaking
    /// the camera.
    /// </summary>
    class JunkHooking : State
    {
        /// <summary>
        /// Three times the 0.5 used by the return and preparing moves, so the rush covers the same
        /// distance at triple speed.
        /// </summary>
        const float HOOKING_VELOCITY = 1.5f;

        private JunkBossAgent _current_agent;

        public override string GetName()
        {
            return "JunkHooking";
        }

        public JunkHooking(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkHooking)
        {
            _current_agent = Agent as JunkBossAgent;

        }

        public override void Enter()
        {
            _current_agent.AI.Boss.ActiveLaser(false);
            _current_agent.AI.LerpVelocity = HOOKING_VELOCITY;
            // LaserTarget is read once here, so the destination is wherever the laser pointed when
            // JunkPrepareHooking's last update ran.
            _current_agent.AI.PrepareLerp(_current_agent.AI.Boss.LaserTarget);
        }

        public override void Update()
        {
            if (_current_agent.AI.LerpPosition())
            {
                _current_agent.AI.BossGM.CameraShake = 0.5f;
                _current_agent.AI.BossGM.CameraShakePower = 0.4f;
                // The head's X becomes the emitter's X and its Y becomes Z, which puts the 2D play
                // field on the horizontal plane of the 3D sound at height 0.
                SP_Game.AudioManager.EmitterPosition = new Vector3(_current_agent.AI.Position.X, 0f, _current_agent.AI.Position.Y);
                SP_Game.AudioManager.Play3DSound("Explosion");
                _current_agent.SetState((int)JunkBossAgent.States.JunkNervous);
            }
        }

        public override void Exit()
        {
        }
    }
}
