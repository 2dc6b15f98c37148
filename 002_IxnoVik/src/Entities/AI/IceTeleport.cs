/*
 * Teleports the boss to a random spot and makes it reappear with a ring of shots. Enter hides the
 * model, picks a new position and plays the appear sound there. After TELEPORT_DURATION, Update
 * shows the model again, fires _nb_shot bullets in all directions, makes the boss touchable with
 * collision mode 0, and moves to CHASE_AIM. Rotation and velocity are updated every frame,
 * including the last one.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
    class IceTeleport : State
    {
        // --- Constants ---
        const float TELEPORT_DURATION = 1.5f;

        const int NB_DEFAULT_SHOT = 4;
        const int NB_PHASE2_SHOT = 6;
        const int NB_PHASE3_SHOT = 8;
        // -----------------

        IceBossAgent _current_agent = null;
        /// <summary>
        /// Starts at 4, rises to 6 in phase 1 and 8 in phase 2. Phase 0 leaves whatever value the
        /// field already holds.
        /// </summary>
        int _nb_shot;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IceTeleport";
        }

        public IceTeleport(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.TELEPORT)
        {
            _current_agent = Agent as IceBossAgent;
            _nb_shot = NB_DEFAULT_SHOT;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            _current_agent.AI.Boss.Model.Visible = false;
            _current_agent.AI.Boss.SetAlpha(1.0f);
            _current_agent.AI.CurrentVelocity = 0.0f;
            _current_agent.AI.Boss.PrepareTeleport();
            _current_agent.AI.Boss.PlayTeleport(true);
            _current_agent.AI.Boss.SetRandomPos();
            if (_current_agent.AI.Boss.Phase == 1) 
            {
                _nb_shot = NB_PHASE2_SHOT;
            }
            if (_current_agent.AI.Boss.Phase == 2)
            {
                _nb_shot = NB_PHASE3_SHOT;
            }
            // The rotation speed reuses TELEPORT_DURATION, so it is 1.5 during the teleport.
            _current_agent.AI.RotationZVelocity = TELEPORT_DURATION;
            // The 3D emitter takes the boss's X and Y as its X and Z, with height 0, so a boss at
            // (3, -2) sounds from (3, 0, -2).
            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(
                _current_agent.AI.Boss.X,
                0.0f,
                _current_agent.AI.Boss.Y);
            SP_Game.AudioManager.Play3DSound("Boss_05_Appear");
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            // After 1.5 s the agent leaves through SetState, but the rotation and velocity updates
            // below still run on this frame.
            if (_current_agent.GetTimeElapsedInCurState() >= TELEPORT_DURATION) 
            {
                _current_agent.AI.Boss.Model.Visible = true;
                _current_agent.AI.Boss.ShootInAllDirection(_nb_shot, new Vector2(8.0f, 8.0f));
                _current_agent.AI.Boss.SetAlpha(0.0f);
                _current_agent.AI.CanBeTouch = true;
                _current_agent.AI.Boss.ActivateCollision(0);
                _current_agent.SetState((int)IceStateType.CHASE_AIM);
            }
            _current_agent.AI.UpdateRotation();
            _current_agent.AI.UpdateVelocity();
        }

        /// <summary>
        /// Called when leaving the state
        /// </summary>
        public override void Exit()
        {
        }
    }

}
