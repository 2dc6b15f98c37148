/*
 * Drives the two junk hands' crush attack as a phase cycle inside one state. Phase 0 moves both
 * hands above the target, and phase 1 keeps them tracking it for AIMING_DURATION. Phase 2 shakes
 * the chosen hand, then either slams or feints. Phase 3 lands the slam, shakes the camera and
 * holds on the floor. Each slam or feint increments AI.NbCrush; after a landed slam below
 * NB_CRUSH_ATTEMPT the cycle repeats, otherwise the hands go to JunkHandWait or teleport to the
 * sides. Boss phase 2 switches the layout from X to Y.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using FlatRedBall;
using FlatRedBall.Math;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
    class JunkHandCrush : State
    {
        /// <summary>
        /// Seconds phase 1 tracks the target; also reused as the camera-shake duration on landing.
        /// </summary>
        private const float AIMING_DURATION = 0.25f;
        /// <summary>
        /// Seconds the slamming hand stays down after landing before the next attempt.
        /// </summary>
        private const float DURATION_ON_FLOOR = 1.25f;
        /// <summary>
        /// Seconds of shaking in phase 2, measured with GetTimeElapsedInCurState, before the slam
        /// or feint is carried out.
        /// </summary>
        private const float TIME_BEFORE_CRUSH = 0.5f;

        /// <summary>
        /// Hover offsets outside boss phase 2: the hands sit 2 units either side of the target on
        /// X, 1.25 along Y and 6 up on Z.
        /// </summary>
        private const float OFFSET_X = 2.0f;
        private const float OFFSET_Y = 1.25f;
        private const float OFFSET_Z = 6.0f;

        /// <summary>
        /// Boss phase 2 offsets: both hands 1 unit along X and 2.25 either side on Y, still 6 up on
        /// Z.
        /// </summary>
        private const float OFFSET_X_2 = 1.0f;
        private const float OFFSET_Y_2 = 2.25f;
        private const float OFFSET_Z_2 = 6.0f;

        /// <summary>
        /// Phase 0 moves at 0.6 times this, i.e. 3.9; in boss phase 2 the slam uses 1.5 times
        /// CRUSH_VELOCITY, i.e. 9.75.
        /// </summary>
        private const float AIM_VELOCITY = 6.5f;
        private const float CRUSH_VELOCITY = 6.5f;

        /// <summary>
        /// The counter it is compared with lives on the AI, so it persists across re-entries into
        /// this state.
        /// </summary>
        private const int NB_CRUSH_ATTEMPT = 3;

        private JunkHandBossAgent _current_agent;
        private int _phase;
        private float _timer;
        /// <summary>
        /// Which hand slams next; starts as the right and is re-rolled 50/50 after each landed
        /// slam, but not after a feint.
        /// </summary>
        private bool _crush_right;
        /// <summary>
        /// Rolled on each phase-2 entry: true when NextDouble exceeds 0.25, so about three slams in
        /// four and one feint.
        /// </summary>
        private bool _allow_crush;
        /// <summary>
        /// Kept so a feint can stop the crush sound that phase 2 started.
        /// </summary>
        private Cue _crush_sound;

        public override string GetName()
        {
            return "JunkHandCrush";
        }

        public JunkHandCrush(FiniteStateMachine agent)
            : base(agent, (int)EnnemyState.JunkHandCrush)
        {
            _current_agent = (JunkHandBossAgent)Agent;
            _phase = 0; // 0 déplacement, 1 aiming,2 marker de timing, 3 écrasement, 4 remise en place
            _timer = 0.0f;
            _crush_right = true;
            _allow_crush = true;
        }

        public override void Enter()
        {
            // A return from the EMP stun restarts the attack from positioning, whatever phase was
            // interrupted.
            if (_current_agent.PreviousState == (int)EnnemyState.JunkHandEMP)
            {
                _phase = 0;
            }

            if (_phase == 0)
            {
                // JunkHandTeleport and JunkHandWait set CanBeTouch back to false on entry.
                _current_agent.AI.CanBeTouch = true;
                _timer = 0.0f;

                Vector3 direction = Vector3.Zero;
                Vector3 direction_left = Vector3.Zero;
                
                // Example with the target at (0, 0, 0.7): in boss phase 2 the right hand aims at
                // (1, 2.25, 6.7) and the left at (1, -2.25, 6.7); otherwise they aim at (-2, 1.25,
                // 6.7) and (2, 1.25, 6.7).
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _current_agent.AI.Boss.RotateRightY(-MathHelper.PiOver2);
                    _current_agent.AI.Boss.RotateLeftY(-MathHelper.PiOver2);
                    _current_agent.AI.Boss.RotateRightZ(MathHelper.Pi * 0.6f);
                    _current_agent.AI.Boss.RotateLeftZ(MathHelper.Pi * 0.4f);
                    direction = (_current_agent.AI.Target.Position + OFFSET_X_2 * Vector3.UnitX + OFFSET_Y_2 * Vector3.UnitY + OFFSET_Z_2 * Vector3.UnitZ);
                    direction_left = (_current_agent.AI.Target.Position + OFFSET_X_2 * Vector3.UnitX - OFFSET_Y_2 * Vector3.UnitY + OFFSET_Z_2 * Vector3.UnitZ);
                }
                else
                {
                    _current_agent.AI.Boss.RotateRightY(-MathHelper.PiOver2 + MathHelper.PiOver4 / 2.0f);
                    _current_agent.AI.Boss.RotateLeftY(MathHelper.PiOver2 - MathHelper.PiOver4 / 2.0f);
                    direction = (_current_agent.AI.Target.Position - OFFSET_X * Vector3.UnitX + OFFSET_Y * Vector3.UnitY + OFFSET_Z * Vector3.UnitZ);
                    direction_left = (_current_agent.AI.Target.Position + OFFSET_X * Vector3.UnitX + OFFSET_Y * Vector3.UnitY + OFFSET_Z * Vector3.UnitZ);
                }

                _current_agent.AI.Boss.PrepareLerpPosition(direction, direction_left, AIM_VELOCITY * 0.6f);
            }
            else if (_phase == 1)
            {
                _timer = 0.0f;
            }
            else if (_phase == 2)
            {
                _allow_crush = FlatRedBallServices.Random.NextDouble() > 0.25;
                _current_agent.AI.Boss.PrepareShakeHand();

                // The slam point is one unit along Y from the target, flattened to Z = 0.7
                // whatever the target's height.
                Vector3 target = _current_agent.AI.Target.Position + Vector3.UnitY;
                target.Z = 0.7f;
                if (_crush_right)
                {
                    _current_agent.AI.Boss.PrepareCrushRight(target, _current_agent.AI.BossGM.Phase == 2 ? CRUSH_VELOCITY*1.5f : CRUSH_VELOCITY);
                }
                else
                {
                    _current_agent.AI.Boss.PrepareCrushLeft(target, _current_agent.AI.BossGM.Phase == 2 ? CRUSH_VELOCITY * 1.5f : CRUSH_VELOCITY);
                }

                // The sound starts even when the roll chose a feint; the feint branch stops it.
                _crush_sound = SP_Game.AudioManager.PlaySound("Boss_04_Hand_Crush");
            }
            else if (_phase == 3)
            {
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _current_agent.AI.Boss.PrepareLerpRotationZ(MathHelper.PiOver2, MathHelper.PiOver2, CRUSH_VELOCITY);
                }
                else
                {
                    _current_agent.AI.Boss.PrepareLerpRotationY(0.0f, 0.0f, CRUSH_VELOCITY);
                }

                // Reset so the first landed frame sees _timer at 0 and sets the camera shake once.
                _timer = 0.0f;
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.AI.Boss.LerpPosition())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.JunkHandCrush);
                }
            }
            else if (_phase == 1)
            {
                Vector3 direction = Vector3.Zero;
                Vector3 direction_left = Vector3.Zero;

                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    direction = (_current_agent.AI.Target.Position + OFFSET_X_2 * Vector3.UnitX + OFFSET_Y_2 * Vector3.UnitY + OFFSET_Z_2 * Vector3.UnitZ);
                    direction_left = (_current_agent.AI.Target.Position + OFFSET_X_2 * Vector3.UnitX - OFFSET_Y_2 * Vector3.UnitY + OFFSET_Z_2 * Vector3.UnitZ);
                }
                else
                {
                    direction = (_current_agent.AI.Target.Position - OFFSET_X * Vector3.UnitX + OFFSET_Y * Vector3.UnitY + OFFSET_Z * Vector3.UnitZ);
                    direction_left = (_current_agent.AI.Target.Position + OFFSET_X * Vector3.UnitX + OFFSET_Y * Vector3.UnitY + OFFSET_Z * Vector3.UnitZ);
                }

                // Unlike phase 0, this lerp gets fresh targets every frame, so the hands follow a
                // moving target for the whole aiming window.
                _current_agent.AI.Boss.LerpPosition(direction, direction_left, AIM_VELOCITY);

                // _timer grows only in the else branch, so the phase ends on the first frame it is
                // at least 0.25 s.
                if (_timer >= AIMING_DURATION)
                {
                    _timer = 0.0f;
                    _phase++;
                    _current_agent.ForceSetState((int)EnnemyState.JunkHandCrush);
                }
                else _timer += TimeManager.SecondDifference;
            }
            else if (_phase == 2)
            {
                if (_current_agent.GetTimeElapsedInCurState() > TIME_BEFORE_CRUSH)
                {
                    if (_allow_crush)
                    {
                        _phase++;
                        _current_agent.ForceSetState((int)EnnemyState.JunkHandCrush);
                    }
                    else
                    {
                        // A feint goes back to phase 0 and re-aims and still counts toward
                        // NbCrush, but the limit is checked only after a landed slam, so feints
                        // can carry NbCrush past NB_CRUSH_ATTEMPT.
                        _phase = 0;
                        _current_agent.ForceSetState((int)EnnemyState.JunkHandCrush);
                        _current_agent.AI.NbCrush++;
                        if (_crush_sound != null)
                            _crush_sound.Stop(AudioStopOptions.AsAuthored);
                    }
                }
                else
                {
                    _current_agent.AI.Boss.ShakeHand(-0.2f, 0.2f);
                }
            }
            else if (_phase == 3)
            {
                // While LerpPosition returns false the else branch turns the hand; once it returns
                // true the floor hold is timed.
                if (_current_agent.AI.Boss.LerpPosition(_crush_right))
                {
                    if (_timer <= 0.0f)
                    {
                        _current_agent.AI.BossGM.CameraShake = AIMING_DURATION;
                        _current_agent.AI.BossGM.CameraShakePower = 0.2f;
                    }

                    if (_timer >= DURATION_ON_FLOOR)
                    {
                        _phase = 0;
                        _current_agent.AI.NbCrush++;
                        _crush_right = FlatRedBallServices.Random.NextDouble() >= 0.5;
                        _current_agent.AI.Boss.ActivateCollision(0);

                        // Example: with NbCrush at 2 before this slam, the increment makes it 3
                        // and the cycle ends; at 1 it becomes 2 and the state restarts from phase
                        // 0.
                        if (_current_agent.AI.NbCrush >= NB_CRUSH_ATTEMPT)
                        {
                            if (_current_agent.AI.AllowChangePhase)
                            {
                                _phase = 0;
                                _current_agent.AI.BossGM.ChangeAttackPosition(); // On change la position de son point d'attaque
                                _current_agent.SetState((int)EnnemyState.JunkHandWait);
                                SP_Game.AudioManager.PlaySound("Boss_04_Transition_ToHands");
                            }
                            else
                            {
                                Vector3 direction = Vector3.Zero;
                                Vector3 direction_left = Vector3.Zero;
                                // Teleport targets flank the target: boss phase 2 puts the hands
                                // at Y = 15 and -15 with the target's X, otherwise at X = -20 and
                                // 20 with its Y, all at Z = 1.
                                if (_current_agent.AI.BossGM.Phase == 2)
                                {
                                    direction = new Vector3(0.0f, 15.0f, 1.0f);
                                    direction.X = _current_agent.AI.TargetPosition.X;
                                    direction_left = new Vector3(0.0f, -15.0f, 1.0f);
                                    direction_left.X = _current_agent.AI.TargetPosition.X;
                                }
                                else
                                {
                                    direction = new Vector3(-20.0f, 0.0f, 1.0f);
                                    direction.Y = _current_agent.AI.TargetPosition.Y;
                                    direction_left = new Vector3(20.0f, 0.0f, 1.0f);
                                    direction_left.Y = _current_agent.AI.TargetPosition.Y;
                                }

                                _current_agent.AI.Boss.SetTeleportTarget(direction, direction_left);
                                // Set before the switch because JunkHandTeleport reads it once its
                                // teleport completes.
                                _current_agent.TeleportNextState = EnnemyState.Reach;
                                _current_agent.SetState((int)EnnemyState.JunkHandTeleport);
                            }
                        }
                        // Sinon, on recommence !
                        else _current_agent.ForceSetState((int)EnnemyState.JunkHandCrush);
                    }

                    // Added after the checks, so the hold ends on the first frame at which at
                    // least 1.25 s has accumulated.
                    _timer += TimeManager.SecondDifference;
                }
                else
                {
                    if (_current_agent.AI.BossGM.Phase == 2)
                    {
                        _current_agent.AI.Boss.LerpRotationZ();
                    }
                    else
                    {
                        _current_agent.AI.Boss.LerpRotationY();
                    }
                }
            }
        }

        public override void Exit()
        {
            // Both motors of the first gamepad are set to zero on every exit while vibration is
            // enabled in the options.
            if (GlobalDatas.Instance.OptionsDatas.Vibration)
                FlatRedBall.Input.InputManager.Xbox360GamePads[0].SetVibration(0.0f, 0.0f);
        }
    }
}
