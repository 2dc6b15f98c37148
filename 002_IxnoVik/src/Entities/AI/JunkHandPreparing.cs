/*
 * Moves the two boss hands into attack position and turns them to face forward in a sequence of
 * steps kept in _phase, which survives re-entry. Step 0 lerps both hands to their attack
 * positions. Steps 1 and 2 each turn the hands over half a second, using different axes and angles
 * in boss phase 2 than otherwise. After each step the state force-re-enters itself so that Enter
 * zeroes _amount. After the last step it marks the hands ready, clears AllowLerp and
 * AllowChangePhase, and goes to Reach.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;


namespace IxnoVik.Entities.AI
{
    class JunkHandPreparing : State
    {
        private const float ROTATION_SPEED = 2f;
        private JunkHandBossAgent _current_agent;

        /// <summary>
        /// Lerp fraction for the current rotation step; it grows by ROTATION_SPEED per second, so a
        /// step takes 1 / 2 = 0.5 s.
        /// </summary>
        private float _amount;

        private int _phase;

        /// <summary>
        /// Hand angles captured when a step starts, used as the starting value of that step's lerp.
        /// </summary>
        private float _angle_right_Y;
        private float _angle_left_Y;

        private float _angle_right_Z;
        private float _angle_left_Z;

        public override string GetName()
        {
            return "JunkHandPreparing";
        }

        #region Constructor

        public JunkHandPreparing(FiniteStateMachine agent) : base(agent, (int)JunkHandBossState.Preparing)
        {
            _current_agent = State.Agent as JunkHandBossAgent;
            _phase = 0;
            _amount = 0f;
            _angle_right_Y = 0f;
            _angle_left_Y = 0f;
            _angle_right_Z = 0f;
            _angle_left_Z = 0f;
        }

        #endregion

        #region Main Methods
        public override void Enter() 
        {
            // Coming from Idle restarts the sequence, even if an earlier pass stopped midway.
            if (_current_agent.PreviousState == (int)JunkHandBossState.Idle)
            {
                _phase = 0;
            }
            // Setup runs only on the entry that begins step 0; the forced re-entries after later
            // steps skip it and only reset _amount.
            if (_phase == 0)
            {
                // Init value
                _current_agent.AI.BossGM.AreHandReady = false;
                _current_agent.AI.Boss.ActivateCollision(0);

                // Calcul waypoint
                Vector3 right = _current_agent.AI.Boss.AttackPositionRight + 1.75f * Vector3.UnitZ;
                Vector3 left= _current_agent.AI.Boss.AttackPositionLeft + 1.75f * Vector3.UnitZ;

                _current_agent.AI.Boss.PrepareLerpPosition(right, left, 1f);

                // Resets the clap counter that Reach checks against its attempt limit.
                _current_agent.AI.NbClap = 0;
            }
            _amount = 0f;
        }

        public override void Update() 
        {
            if (_phase == 0)
            {
                if (_current_agent.AI.Boss.LerpPosition())
                {
                    ++_phase;

                    // Get angle initial
                    _angle_right_Y = _current_agent.AI.Boss.GetRightRotation().Y;
                    _angle_left_Y = _current_agent.AI.Boss.GetLeftRotation().Y;

                    // Re-entering resets _amount to 0 for the next step, since _phase is already 1
                    // and the setup block is skipped.
                    _current_agent.ForceSetState((int)JunkHandBossState.Preparing);
                }
            }

            else if (_current_agent.AI.BossGM.Phase == 2)
            {
                if (_phase == 1)
                {
                    // Example at 60 frames a second: SecondDifference ≈ 0.0167, so _amount gains
                    // about 0.033 a frame and passes 1 after roughly 30 frames.
                    _amount += ROTATION_SPEED * TimeManager.SecondDifference;

                    // Update rotation for adjust orientation forward
                    float rot = MathHelper.Lerp(_angle_right_Y, -MathHelper.PiOver2, _amount);
                    _current_agent.AI.Boss.RotateRightY(rot);

                    rot = MathHelper.Lerp(_angle_left_Y, -MathHelper.PiOver2, _amount);
                    _current_agent.AI.Boss.RotateLeftY(rot);

                   if (_amount >= 1)
                    {
                        ++_phase;

                        // Get angle initial
                        _angle_right_Z = _current_agent.AI.Boss.GetRightRotation().Z;
                        _angle_left_Z = _current_agent.AI.Boss.GetLeftRotation().Z;

                        _current_agent.ForceSetState((int)JunkHandBossState.Preparing);
                    }
                }

                else if (_phase == 2)
                {
                    _amount += ROTATION_SPEED * TimeManager.SecondDifference;

                    // Update rotation for adjust orientation forward
                    float rot = MathHelper.Lerp(_angle_right_Z, MathHelper.Pi - MathHelper.Pi / 8, _amount);
                    
                    _current_agent.AI.Boss.RotateRightZ(rot);

                    rot = MathHelper.Lerp(_angle_left_Z, MathHelper.Pi / 8, _amount);
                    _current_agent.AI.Boss.RotateLeftZ(rot);

                    if (_amount >= 1)
                    {
                        _phase = 0;

                        // Assure rotation for emitterangle
                        _current_agent.AI.Boss.RotateRightZ(MathHelper.Pi - MathHelper.Pi / 8);
                        _current_agent.AI.Boss.RotateLeftZ(MathHelper.Pi / 8);

                        // With AllowLerp false, Reach skips both its rotation setup and its
                        // per-frame rotation, so it keeps the angles set here.
                        _current_agent.AI.AllowChangePhase = false;
                        _current_agent.AllowLerp = false;

                        _current_agent.AI.BossGM.AreHandReady = true;
                        _current_agent.SetState((int)JunkHandBossState.Reach);
                    }
                }
            }

            else if (_phase == 1)
            {
                _amount += ROTATION_SPEED * TimeManager.SecondDifference;

                // Update rotation for adjust orientation forward
                float rot = MathHelper.Lerp(0, MathHelper.PiOver2, _amount);
                _current_agent.AI.Boss.RotateRightX(rot);
                _current_agent.AI.Boss.RotateLeftX(rot);

                if (_amount >= 1)
                {
                    ++_phase;
                    _current_agent.ForceSetState((int)JunkHandBossState.Preparing);
                    SP_Game.AudioManager.PlaySound("Boss_04_Hand_Start");
                }
            }

            else if (_phase == 2)
            {
                _amount += ROTATION_SPEED * TimeManager.SecondDifference;

                // Update rotation for adjust orientation forward
                float rot = MathHelper.Lerp(0, MathHelper.Pi  * 0.4f, _amount);

                _current_agent.AI.Boss.RotateRightY(-rot);
                _current_agent.AI.Boss.RotateLeftY(rot);

                if (_amount >= 1)
                {
                    _phase = 0;

                    // Assure rotation for emitter angle
                    _current_agent.AI.Boss.RotateRightY(-rot);
                    _current_agent.AI.Boss.RotateLeftY(rot);

                    _current_agent.AI.AllowChangePhase = false;
                    _current_agent.AllowLerp = false;

                    _current_agent.AI.BossGM.AreHandReady = true;
                    _current_agent.SetState((int)JunkHandBossState.Reach);
                }
            }
        }

        public override void Exit() { }

        #endregion
    }
}
