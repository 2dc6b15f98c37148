/*
 * Runs the boss's ranged attack. While _phase is 0, each Update fires up to four barrel kinds from
 * each hand on independent random timers, gated by the Head's Use flags, and aims the hands. When
 * BossGM reports IsNervous, the state force-re-enters itself in _phase 1, whose Enter starts a Z
 * rotation lerp. Once that lerp reports true, the state returns to _phase 0, advances _phase_index
 * and hands over to Preparing. _phase_index picks which interval ranges Enter draws on the next
 * pass, so successive shooting passes use different firing rates.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Entities.AI
{
    class JunkHandShoot : State
    {
        #region Constants

        /// <summary>
        /// Seconds in this state during which the up flag passed to LaunchBarrel is true; later
        /// normal shots pass false.
        /// </summary>
        private const float DROP_DURATION = 35;

        /// <summary>
        /// Each MIN/MAX pair bounds, in seconds, the random interval between two shots of one
        /// barrel kind from one hand; larger values mean fewer shots.
        /// </summary>
        private const float SHOT_FREQUENCY_MIN_DEFAULT = 1.5f;
        private const float SHOT_FREQUENCY_MAX_DEFAULT = 3f;

        /// <summary>
        /// Phase 2 and 3 normal-barrel intervals are far longer than the default 1.5–3 s, for
        /// example 8–12 s in phase 3.
        /// </summary>
        private const float SHOT_FREQUENCY_MIN_PHASE_2 = 5f;
        private const float SHOT_FREQUENCY_MAX_PHASE_2 = 6f;

        /// <summary>
        /// Phase 3 holds the longest gaps for slow, explosive and EMP barrels as well.
        /// </summary>
        private const float SHOT_FREQUENCY_MIN_PHASE_3 = 8f;
        private const float SHOT_FREQUENCY_MAX_PHASE_3 = 12f;

        private const float SHOT_SLOW_FREQUENCY_MIN_DEFAULT = 2f;
        private const float SHOT_SLOW_FREQUENCY_MAX_DEFAULT = 4f;

        private const float SHOT_SLOW_FREQUENCY_MIN_PHASE_2 = 1.5f;
        private const float SHOT_SLOW_FREQUENCY_MAX_PHASE_2 = 3.5f;

        private const float SHOT_SLOW_FREQUENCY_MIN_PHASE_3 = 6f;
        private const float SHOT_SLOW_FREQUENCY_MAX_PHASE_3 = 7f;

        /// <summary>
        /// Equal MIN and MAX make the default explosive and EMP intervals a fixed 4 s.
        /// </summary>
        private const float SHOT_EXP_FREQUENCY_MIN_DEFAULT = 4f;
        private const float SHOT_EXP_FREQUENCY_MAX_DEFAULT = 4f;

        private const float SHOT_EXP_FREQUENCY_MIN_PHASE_2 = 2.5f;
        private const float SHOT_EXP_FREQUENCY_MAX_PHASE_2 = 3f;

        private const float SHOT_EXP_FREQUENCY_MIN_PHASE_3 = 6f;
        private const float SHOT_EXP_FREQUENCY_MAX_PHASE_3 = 8f;

        private const float SHOT_EMP_FREQUENCY_MIN_DEFAULT = 4f;
        private const float SHOT_EMP_FREQUENCY_MAX_DEFAULT = 4f;

        private const float SHOT_EMP_FREQUENCY_MIN_PHASE_2 = 4f;
        private const float SHOT_EMP_FREQUENCY_MAX_PHASE_2 = 5f;

        private const float SHOT_EMP_FREQUENCY_MIN_PHASE_3 = 7f;
        private const float SHOT_EMP_FREQUENCY_MAX_PHASE_3 = 8f;

        private const float ROTATE_DURATION = 1.5f;
        #endregion

        /// <summary>
        /// Cast once from the FSM, and every method reaches AI, Boss and BossGM through it; a
        /// failed cast leaves it null and the first access throws.
        /// </summary>
        private JunkHandBossAgent _current_agent;

        /// <summary>
        /// 0 while shooting and 1 while the Z rotation after nervousness runs; the value is kept
        /// across the forced re-entry.
        /// </summary>
        private int _phase;
        /// <summary>
        /// Counts finished shooting passes. Enter has ranges for the values 0, 1 and 2 only, so
        /// from 3 on it draws nothing and the intervals keep their last values.
        /// </summary>
        private int _phase_index;

        /// <summary>
        /// Each timer/frequency pair serves one barrel kind on one hand: the timer counts seconds
        /// since that hand's last shot, and the frequency is the interval the timer must reach.
        /// </summary>
        private float _shot_timer_r;
        private float _shot_frequency_r;

        private float _shot_timer_l;
        private float _shot_frequency_l;

        private float _shot_slow_timer_r;
        private float _shot_slow_frequency_r;

        private float _shot_slow_timer_l;
        private float _shot_slow_frequency_l;

        private float _shot_exp_timer_r;
        private float _shot_exp_frequency_r;

        private float _shot_exp_timer_l;
        private float _shot_exp_frequency_l;

        private float _shot_emp_timer_r;
        private float _shot_emp_frequency_r;

        private float _shot_emp_timer_l;
        private float _shot_emp_frequency_l;

        #region Constructor

        public override string GetName()
        {
            return "JunkHandShoot";
        }

        public JunkHandShoot(FiniteStateMachine agent) : base(agent, (int)JunkHandBossState.Shoot)
        {
            _current_agent = State.Agent as JunkHandBossAgent;

            _shot_frequency_r = SHOT_FREQUENCY_MIN_DEFAULT;
            _shot_frequency_l = SHOT_FREQUENCY_MIN_DEFAULT;
            _shot_exp_frequency_r = SHOT_EXP_FREQUENCY_MIN_DEFAULT;
            _shot_emp_frequency_r = SHOT_EMP_FREQUENCY_MIN_DEFAULT;
            _shot_slow_frequency_r = SHOT_SLOW_FREQUENCY_MIN_DEFAULT;

            _shot_timer_r = 0;
            _shot_timer_l = 0;
            _shot_slow_timer_r = 0;
            _shot_slow_timer_l = 0;
            _shot_exp_timer_r = 0;
            _shot_exp_timer_l = 0;
            _shot_emp_timer_r = 0;
            _shot_emp_timer_l = 0;

            _shot_slow_timer_r = _shot_slow_frequency_r;

            _phase = 0;
            _phase_index = 0;
        }

        #endregion

        #region Main Methods

        public override void Enter() 
        {
            // All per-pass setup lives under _phase 0; the forced re-entry for _phase 1 only
            // prepares the rotation.
            if (_phase == 0)
            {
                _current_agent.AI.BossGM.AreHandReady = false;
                _current_agent.AI.CanBeTouch = true;
                _current_agent.AI.Boss.ActivateCollision(1);

                // Init values
                _shot_timer_r = 0f;
                _shot_timer_l = 0f;
                _shot_slow_timer_r = 0f;
                _shot_slow_timer_l = 0f;
                _shot_exp_timer_r = 0f;
                _shot_exp_timer_l = 0f;
                _shot_emp_timer_r = 0f;
                _shot_emp_timer_l = 0f;

                // Frequency between on and none
                if (_phase_index == 0)
                {
                    // Example: NextDouble 0.5 gives Lerp(1.5, 3, 0.5) = 2.25 s between right-hand
                    // normal shots.
                    _shot_frequency_r = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_frequency_l = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());

                    // The first pass draws its explosive intervals from the phase 2 range, 2.5–3
                    // s.
                    _shot_exp_frequency_r = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_2, SHOT_EXP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_exp_frequency_l = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_2, SHOT_EXP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());

                    _shot_slow_frequency_r = MathHelper.Lerp(SHOT_SLOW_FREQUENCY_MIN_DEFAULT, SHOT_SLOW_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_slow_frequency_l = MathHelper.Lerp(SHOT_SLOW_FREQUENCY_MIN_DEFAULT, SHOT_SLOW_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());
                }
                // Frequency between other
                else if (_phase_index == 1) 
                {
                    // The second pass also sets AllowBarrel on the AI.
                    _current_agent.AI.AllowBarrel = true;

                    // In passes 1 and 2 only the right hand's normal interval uses the slower
                    // ranges; the left hand keeps the default 1.5–3 s draw.
                    _shot_frequency_r = MathHelper.Lerp(SHOT_FREQUENCY_MIN_PHASE_2, SHOT_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_frequency_l = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());

                    _shot_slow_frequency_r = MathHelper.Lerp(SHOT_SLOW_FREQUENCY_MIN_PHASE_2, SHOT_SLOW_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_slow_frequency_l = MathHelper.Lerp(SHOT_SLOW_FREQUENCY_MIN_PHASE_2, SHOT_SLOW_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());

                    _shot_exp_frequency_r = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_2, SHOT_EXP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_exp_frequency_l = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_2, SHOT_EXP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                    
                    _shot_emp_frequency_r = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_2, SHOT_EMP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_emp_frequency_l = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_2, SHOT_EMP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                // Frequency between emp, slow, barrel on
                else if (_phase_index == 2)
                {
                    // The third pass uses the phase 3 ranges for every kind except the left normal
                    // barrel, making right-hand normal shots rare (8–12 s).
                    _shot_frequency_r = MathHelper.Lerp(SHOT_FREQUENCY_MIN_PHASE_3, SHOT_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_frequency_l = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());

                    _shot_slow_frequency_r = MathHelper.Lerp(SHOT_SLOW_FREQUENCY_MIN_PHASE_3, SHOT_SLOW_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_slow_frequency_l = MathHelper.Lerp(SHOT_SLOW_FREQUENCY_MIN_PHASE_3, SHOT_SLOW_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());

                    _shot_exp_frequency_r = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_3, SHOT_EXP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_exp_frequency_l = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_3, SHOT_EXP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());

                    _shot_emp_frequency_r = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_3, SHOT_EMP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                    _shot_emp_frequency_l = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_3, SHOT_EMP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }
            }

            else if (_phase == 1)
            {
                // Readies the Z rotation that the _phase 1 branch of Update steps until it reports
                // true.
                _current_agent.AI.Boss.PrepareLerpRotationZ(1f);
            }
        }

        #region Shots Methods (Right / Left)

        /// <summary>
        /// Compares before adding the frame time. With a 2 s interval and 0.5 s frames, the timer
        /// reads 0, 0.5, 1, 1.5, 2 and fires on the fifth call, then resets and resumes from 0.5.
        /// </summary>
        public void ShootNormalRight()
        {
            if (_shot_timer_r >= _shot_frequency_r)
            {
                // A new interval is drawn on every shot from the range of the current BossGM
                // phase; for a phase outside 1–3 the previous interval is kept.
                if (_current_agent.AI.BossGM.Phase == 1)
                {
                    _shot_frequency_r = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_frequency_r = MathHelper.Lerp(SHOT_FREQUENCY_MIN_PHASE_2, SHOT_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_frequency_r = MathHelper.Lerp(SHOT_FREQUENCY_MIN_PHASE_3, SHOT_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }

                // Init direction between up and down
                bool up = _current_agent.GetTimeElapsedInCurState() < DROP_DURATION;
                // The second argument picks the hand: true here for the right, false in
                // ShootNormalLeft.
                _current_agent.AI.Boss.LaunchBarrel(up, true);
                _shot_timer_r = 0f;
            }
            // Adding after the check means the frame that fires also counts toward the next
            // interval.
            _shot_timer_r += TimeManager.SecondDifference;
        }

        /// <summary>
        /// Mirror of ShootNormalRight, using the left-hand timer and interval.
        /// </summary>
        public void ShootNormalLeft()
        {
            if (_shot_timer_l >= _shot_frequency_l)
            {
                if (_current_agent.AI.BossGM.Phase == 1)
                {
                    _shot_frequency_l = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_frequency_l = MathHelper.Lerp(SHOT_FREQUENCY_MIN_PHASE_2, SHOT_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_frequency_l = MathHelper.Lerp(SHOT_FREQUENCY_MIN_PHASE_3, SHOT_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }

                // Init direction between up and down
                bool up = _current_agent.GetTimeElapsedInCurState() < DROP_DURATION;
                _current_agent.AI.Boss.LaunchBarrel(up, false);
                _shot_timer_l = 0f;
            }
            _shot_timer_l += TimeManager.SecondDifference;
        }

        /// <summary>
        /// Fires a slow barrel from the right hand whenever its timer reaches
        /// _shot_slow_frequency_r, with the same compare-then-add timing as ShootNormalRight.
        /// </summary>
        public void ShootSlowRight()
        {
            if (_shot_slow_timer_r >= _shot_slow_frequency_r)
            {
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_emp_frequency_r = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_2, SHOT_EMP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_emp_frequency_r = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_3, SHOT_EMP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }

                _current_agent.AI.Boss.LaunchSlowBarrel(true);

                _shot_slow_timer_r = 0f;
            }
            _shot_slow_timer_r += TimeManager.SecondDifference;
        }

        /// <summary>
        /// Left-hand counterpart of ShootSlowRight, driven by _shot_slow_timer_l and
        /// _shot_slow_frequency_l.
        /// </summary>
        public void ShootSlowLeft()
        {
            if (_shot_slow_timer_l >= _shot_slow_frequency_l)
            {
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_emp_frequency_l = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_2, SHOT_EMP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_emp_frequency_l = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_3, SHOT_EMP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }
                _current_agent.AI.Boss.LaunchSlowBarrel(false);

                _shot_slow_timer_l = 0f;
            }
            _shot_slow_timer_l += TimeManager.SecondDifference;
        }

        /// <summary>
        /// Explosive barrel from the right hand; the interval is redrawn on each shot from the
        /// range of the current boss phase.
        /// </summary>
        public void ShootExpRight()
        {
            if (_shot_exp_timer_r >= _shot_exp_frequency_r)
            {
                if (_current_agent.AI.BossGM.Phase == 1)
                {
                    _shot_exp_frequency_r = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_exp_frequency_r = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_2, SHOT_EXP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_exp_frequency_r = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_3, SHOT_EXP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }

                _current_agent.AI.Boss.LaunchExplosiveBarrel(true);

                _shot_exp_timer_r = 0f;
            }
            _shot_exp_timer_r += TimeManager.SecondDifference;
        }

        /// <summary>
        /// Left-hand counterpart of ShootExpRight with its own timer and interval, so the two hands
        /// drift out of step.
        /// </summary>
        public void ShootExpLeft()
        {
            if (_shot_exp_timer_l >= _shot_exp_frequency_l)
            {
                if (_current_agent.AI.BossGM.Phase == 1)
                {
                    _shot_exp_frequency_l = MathHelper.Lerp(SHOT_FREQUENCY_MIN_DEFAULT, SHOT_FREQUENCY_MAX_DEFAULT, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_exp_frequency_l = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_2, SHOT_EXP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_exp_frequency_l = MathHelper.Lerp(SHOT_EXP_FREQUENCY_MIN_PHASE_3, SHOT_EXP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }

                _current_agent.AI.Boss.LaunchExplosiveBarrel(false);

                _shot_exp_timer_l = 0f;
            }
            _shot_exp_timer_l += TimeManager.SecondDifference;
        }

        /// <summary>
        /// EMP barrel from the right hand. Phase 1 has no branch here, so in phase 1 the interval
        /// stays as Enter set it.
        /// </summary>
        public void ShootEMPRight()
        {
            if (_shot_emp_timer_r >= _shot_emp_frequency_r)
            {
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_emp_frequency_r = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_2, SHOT_EMP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_emp_frequency_r = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_3, SHOT_EMP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }

                _current_agent.AI.Boss.LaunchEMPBarrel(true);

                _shot_emp_timer_r = 0f;
            }
            _shot_emp_timer_r += TimeManager.SecondDifference;
        }

        /// <summary>
        /// Launches with false, so the left EMP timer fires from the left hand.
        /// </summary>
        public void ShootEMPLeft()
        {
            // Only phases 2 and 3 redraw the left EMP interval after a shot.
            if (_shot_emp_timer_l >= _shot_emp_frequency_l)
            {
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    _shot_emp_frequency_l = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_2, SHOT_EMP_FREQUENCY_MAX_PHASE_2, (float)FlatRedBallServices.Random.NextDouble());
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    _shot_emp_frequency_l = MathHelper.Lerp(SHOT_EMP_FREQUENCY_MIN_PHASE_3, SHOT_EMP_FREQUENCY_MAX_PHASE_3, (float)FlatRedBallServices.Random.NextDouble());
                }

                _current_agent.AI.Boss.LaunchEMPBarrel(false);

                _shot_emp_timer_l = 0f;
            }
            _shot_emp_timer_l += TimeManager.SecondDifference;
        }

        #endregion

        public override void Update()
        {
            // Each barrel kind is checked separately, so several kinds can fire in the same frame,
            // and a kind whose Use flag is off keeps its timer frozen.
            if (_phase == 0)
            {
                #region Shot methods
                // The Head's Use flags are read every frame, so a kind switched on midway through
                // a pass resumes from its stored timer.
                if (_current_agent.AI.Boss.Head.UseBarrrel)
                {
                    ShootNormalRight();
                    ShootNormalLeft();
                }
                if (_current_agent.AI.Boss.Head.UseSlowBarrrel)
                {
                    ShootSlowRight();
                    ShootSlowLeft();

                }
                if (_current_agent.AI.Boss.Head.UseExplosiveBarrrel)
                {
                    ShootExpRight();
                    ShootExpLeft();
                }
                if (_current_agent.AI.Boss.Head.UseEmpBarrrel)
                {
                    ShootEMPRight();
                    ShootEMPLeft();
                }
                #endregion

                // Aim runs on every shooting frame, whether or not anything fired.
                _current_agent.AI.Boss.Aim();

                // IsNervous is polled every frame and is the only way out of _phase 0 in this
                // class.
                if (_current_agent.AI.BossGM.IsNervous)
                {
                    ++_phase;
                    // Re-entering with _phase already 1 runs the rotation branch of Enter instead
                    // of the pass setup.
                    _current_agent.ForceSetState((int)JunkHandBossState.Shoot);
                }
            }

            else if (_phase == 1)
            {
                // LerpRotationZ returning true ends the rotation; the next Enter in _phase 0 then
                // redraws intervals for the new _phase_index.
                if (_current_agent.AI.Boss.LerpRotationZ())
                {
                    _phase = 0;
                    ++_phase_index;

                    _current_agent.SetState((int)JunkHandBossState.Preparing);
                }
            }
        }

        public override void Exit() { }

        #endregion
    }
}
