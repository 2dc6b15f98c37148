/*
 * Plays the ice boss death sequence as four phases within one state: move the camera to the boss,
 * shake the machine, jump out and explode, then restore the camera and kill the boss. Enter sets
 * up the current phase, and Update waits for that phase's finish condition. When it is met, Update
 * increments _phase and forces STATE_DEAD again, so the next Enter prepares the following phase.
 * Progress survives these re-entries because _phase lives on the single instance stored in the
 * agent's StatesArray.
 */
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    class IceDead : State
    {
        private const float SHAKING_TIME = 1.5f;
        private IceBossAgent _current_agent;
        /// <summary>
        /// Runs from 0 to 3 and changes only in Update, each time just before ForceSetState.
        /// </summary>
        private int _phase;

        private Vector3 _ref_position;

        public override string GetName() { return "IceDead"; }

        public IceDead(FiniteStateMachine agent) : base(agent, (int)IceBossEnums.STATE_DEAD)
        {
            _current_agent = Agent as IceBossAgent;
            _phase = 0;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            // Each phase entry stops movement and camera shake and keeps the game manager from
            // driving the camera. Camera control is handed back only when phase 3 completes.
            _current_agent.AI.CurrentVelocity = 0;
            _current_agent.AI.LerpVelocity = 0;

            _current_agent.AI.BossGM.CameraShake = 0;
            _current_agent.AI.BossGM.DontUpdateCamera = true;

            if (_phase == 0)
            {
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();
                _current_agent.AI.Boss.Model.Visible = true;
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();
                _current_agent.AI.BossGM.FreezePlayer();

                _current_agent.AI.Boss.PrepareToHideMachine();

                _current_agent.AI.BossGM.AllowDestroyEnemies = true;

                // The camera target is 25 units below the boss on Y at a fixed Z. For example, a
                // boss at (10, 60, 0) gives (10, 35, 40.7).
                Vector3 camPosition = _current_agent.AI.Position;
                camPosition.Y -= 25;
                camPosition.Z = 40.7f;
                _current_agent.AI.BossGM.PrepareCameraLerp(camPosition);
            }
            else if (_phase == 1)
            {
                // Phase 1 passes this captured spot as the reference to every ShakeMachine call.
                _ref_position = _current_agent.AI.Boss.MachinePosition;
            }
            else if (_phase == 2)
            {
                _current_agent.AI.Boss.PlayExplosion();
                _current_agent.AI.Boss.PrepareJumpExplode();        
            }
            else if (_phase == 3)
            {
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.AI.BossGM.LerpCamera())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)IceBossEnums.STATE_DEAD);
                    SP_Game.AudioManager.PlaySound("Boss_Generic_Death_01");
                }
            }
            else if (_phase == 1)
            {
                // The agent's elapsed-time counter for the current state decides when the 1.5 s of
                // shaking is over.
                if (_current_agent.GetTimeElapsedInCurState() >= SHAKING_TIME)
                {
                    _phase++;
                    _current_agent.ForceSetState((int)IceBossEnums.STATE_DEAD);

                }
                else
                {
                    _current_agent.AI.Boss.ShakeMachine(_ref_position, -0.2f, 0.2f);
                }
            }
            else if (_phase == 2)
            {
                if (_current_agent.AI.Boss.JumpOutMachine())
                {
                    _current_agent.AI.Boss.Explode(true);
                    _phase++;
                    _current_agent.ForceSetState((int)IceBossEnums.STATE_DEAD);
                }
            }
            else if (_phase == 3)
            {
                if (_current_agent.AI.BossGM.RestoreCamera())
                {
                    _current_agent.AI.BossGM.UnFreezePlayer(true);
                    _current_agent.AI.BossGM.DontUpdateCamera = false;
                    _current_agent.AI.Boss.SetExploded();
                    _current_agent.AI.Boss.Kill();
                }
            }
        }

            public override void Exit()
        {

        }
    }
}
