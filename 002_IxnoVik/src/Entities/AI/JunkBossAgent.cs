/*
 * Drives the junk boss head through a finite state machine. JunkBossAgent registers one object per
 * state in StatesArray and starts in JunkRoomIntro. Each state reads and changes the shared
 * JunkBossAI, its Boss model and the BossGM manager through the agent. JunkThinking fires barrels
 * at a shrinking interval, and when the hands become available it raises BossGM.Phase, unlocks
 * more barrel types and moves to JunkWait. JunkEMP shakes the head in place for a fixed time and
 * then returns to the previous state, while JunkDead runs the death sequence in four steps and
 * ends by killing the boss.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Attack state: the head follows AI.TargetPosition and launches barrels from its head, unless
    /// BossGM reports the hands available, which takes over the frame.
    /// </summary>
    class JunkThinking : State
    {
        const float SHOT_FREQUENCY = 4f;
        const float SHOT_FREQUENCY_2 = 2.0f;
        const float MIN_SHOOT_FREQUENCY = 1f;
        const float LASER_DURATION = 1.0f; // in secondes
        const float SHOT_SPEED_PHASE1 = 8f;
        const float SHOT_SPEED_PHASE2 = 10f;

        private JunkBossAgent _current_agent;
        float _shot_timer;
        /// <summary>
        /// Seconds between shots, not a rate; Enter sets it and each shot lowers it.
        /// </summary>
        float _shot_frequency;

        public override string GetName()
        {
            return "JunkThinking";
        }

        public JunkThinking(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkThinking)
        {
            // Cast once and kept; Init passes the JunkBossAgent itself, so every later use of
            // _current_agent goes through that agent.
            _current_agent = Agent as JunkBossAgent;
            _shot_timer = 0f;
            _shot_frequency = 0f;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0;
            // Each entry restarts the countdown, and since the interval is at least 1 s here, no
            // barrel fires on the first frame back.
            _shot_timer = 0f;

            // Base interval: phase 2 gives 2.0 s (1.5 s on Stage7Screen); any other phase, 3
            // included, falls to the else branch with 4 s (3 s on Stage7Screen).
            if (_current_agent.AI.BossGM.Phase == 2)
            {
                // PHASE 2
                if (GlobalDataClasses.GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                {
                    // LEVEL 4
                    _shot_frequency = SHOT_FREQUENCY_2 - 0.5f;
                }
                else
                {
                    _shot_frequency = SHOT_FREQUENCY_2;
                }
            }
            else
            {
                // PHASE 1
                if (GlobalDataClasses.GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                {
                    // LEVEL 4
                    _shot_frequency = SHOT_FREQUENCY - 1f;
                }
                else
                {
                    _shot_frequency = SHOT_FREQUENCY;
                }
            }

            // One step off before clamping, e.g. phase 1 on another stage gives 4 - 0.1 = 3.9 s;
            // the clamp keeps the entry interval at MIN_SHOOT_FREQUENCY or more.
            _shot_frequency -= 0.1f;
            _shot_frequency = MathHelper.Max(_shot_frequency, MIN_SHOOT_FREQUENCY);
        }

        public override void Update()
        {
            // When the hands are available, this frame only advances the boss phase and switches
            // to JunkWait; no barrel, chase or orientation update runs.
            if (_current_agent.AI.BossGM.AreHandAvailable())
            {
                // Freeze AI
                _current_agent.AI.BossGM.AllowChangeHandPhase(false);
                _current_agent.AI.Boss.ResetMouthAnim();

                // Phase 2
                _current_agent.AI.BossGM.Phase++;
                // Phase is raised before the test, so 1 becomes 2 in this branch and 2 becomes 3
                // in the next; the barrel flags are only ever set to true here.
                if (_current_agent.AI.BossGM.Phase == 2)
                {
                    // The two phases put HeadAttackPosition on opposite sides, x = 13 then x =
                    // -13, at the same height.
                    _current_agent.AI.HeadAttackPosition = new Vector3(13, -3f, 0);
                    _current_agent.AI.Boss.UseBarrrel = true;
                    _current_agent.AI.Boss.UseExplosiveBarrrel = true;

                    if (GlobalDataClasses.GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    {
                        // LEVEL 4
                        _current_agent.AI.Boss.UseEmpBarrrel = true;
                    }
                }
                else if (_current_agent.AI.BossGM.Phase == 3)
                {
                    // Phase 3
                    _current_agent.AI.HeadAttackPosition = new Vector3(-13, -3f, 0);
                    _current_agent.AI.Boss.UseBarrrel = true;
                    _current_agent.AI.Boss.UseExplosiveBarrrel = true;
                    _current_agent.AI.Boss.UseEmpBarrrel = true;

                    if (GlobalDataClasses.GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    {
                        // LEVEL 4
                        _current_agent.AI.Boss.UseSlowBarrrel = true;
                    }
                }

                // The return skips the barrel and chase code below for this frame.
                _current_agent.SetState((int)JunkBossAgent.States.JunkWait);
                return;
            }

            if (_current_agent.AI.BossGM.AllowBarrel())
            {
                // The timer goes back to zero rather than being reduced by the interval, so any
                // time past the interval is dropped.
                if (_shot_timer >= _shot_frequency)
                {
                    _current_agent.AI.Boss.LaunchBarrelFromHead();
                    _current_agent.AI.Boss.ResetMouthAnim();

                    // The interval shrinks by 0.1 s per shot while it is at least 1 s, so it can
                    // settle one step below MIN_SHOOT_FREQUENCY; from 3.9 s that takes about 30
                    // shots.
                    if (_shot_frequency >= MIN_SHOOT_FREQUENCY)
                    {
                        _shot_frequency -= 0.1f;
                    }

                    _shot_timer = 0;
                }
                else
                {
                    _shot_timer += TimeManager.SecondDifference;
                    // OpenMouth gets shots per second, e.g. 0.5 for a 2 s interval; the interval
                    // stays near 1 s or above, so the division never hits zero.
                    _current_agent.AI.Boss.OpenMouth(1 / _shot_frequency);
                }
            }

            // Runs on every frame that does not switch to JunkWait, including frames where
            // AllowBarrel is false.
            _current_agent.AI.Chase(_current_agent.AI.TargetPosition);
            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit() { }
    }

    /// <summary>
    /// Stun state: the head stops, shakes around where it was and, after EMP_DEFAULT_DURATION
    /// seconds, goes back to PreviousState.
    /// </summary>
    class JunkEMP : State
    {
        private float EMP_DEFAULT_DURATION = 2.5f;

        private JunkBossAgent _current_agent;
        private Vector3 _ref_position;

        public override string GetName()
        {
            return "JunkEMP";
        }

        public JunkEMP(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkEMP)
        {
            _current_agent = Agent as JunkBossAgent;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            // The entry position is passed to Shake on every frame as the reference point.
            _ref_position = _current_agent.AI.Position;
            _current_agent.AI.Boss.EnableEmpOnModel(true);
            _current_agent.AI.CurrentVelocity = 0;
            _current_agent.AI.LerpVelocity = 0;

            // Both laser calls take false, so the head goes into the stun with its laser off.
            _current_agent.AI.Boss.ActiveLaser(false);
            _current_agent.AI.Boss.UpdateLaser(false);
        }

        public override void Update()
        {
            if (_current_agent.GetTimeElapsedInCurState() >= EMP_DEFAULT_DURATION)
            {
                // Update does not return here, so the shake below still runs on the frame the
                // switch is requested.
                _current_agent.SetStateAndLock(_current_agent.PreviousState, false);
            }

            _current_agent.AI.Shake(_ref_position, -0.1f, 0.1f);
            _current_agent.AI.UpdateOrientation();
        }

        public override void Exit()
        {
            // Undoes the EnableEmpOnModel(true) from Enter whenever the state is left.
            _current_agent.AI.Boss.EnableEmpOnModel(false);
        }
    }

    /// <summary>
    /// Death sequence in four steps kept in _phase: camera move, shaking, explosion, camera restore
    /// and kill.
    /// </summary>
    class JunkDead : State
    {
        const float SHAKING_TIME = 1.5f;
        const float DEAD_DURATION = 2f;

        private JunkBossAgent _current_agent;
        /// <summary>
        /// Only ever increases. Update moves it forward and calls ForceSetState on JunkDead itself,
        /// and Enter's branches for steps 1 to 3 rely on that re-entry.
        /// </summary>
        private int _phase;
        private Vector3 _ref_position;

        public override string GetName()
        {
            return "JunkDead";
        }

        public JunkDead(FiniteStateMachine agent)
            : base(agent, (int)JunkBossAgent.States.JunkDead)
        {
            _current_agent = Agent as JunkBossAgent;
            _phase = 0;
            _ref_position = Vector3.Zero;
        }

        public override void Enter()
        {
            // Runs on every entry: the player stays frozen, the boss stops moving and camera shake
            // is cleared.
            _current_agent.AI.BossGM.FreezePlayer();
            _current_agent.AI.CurrentVelocity = 0f;
            _current_agent.AI.LerpVelocity = 0f;
            _current_agent.AI.BossGM.CameraShake = 0;

            if (_phase == 0)
            {
                // Step 0 clears bullets and takes the camera over, e.g. a boss at (5, 10, 0) gives
                // a camera target of (5, -15, 40.7).
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();

                _current_agent.AI.BossGM.DontUpdateCamera = true;
                Vector3 newCameraPos = _current_agent.AI.Position;
                newCameraPos.Y -= 25.0f;
                newCameraPos.Z = 40.7f;
                _current_agent.AI.BossGM.PrepareCameraLerp(newCameraPos);
            }
            else if (_phase == 1)
            {
                // The shake centre is stored once, on entry, as JunkEMP does.
                _ref_position = _current_agent.AI.Position;
            }
            else if (_phase == 2)
            {
                // EXPLOSION VFX
                _current_agent.AI.Boss.PlayExplosion();
            }
            else if (_phase == 3)
            {
                // Camera updates stay off until RestoreCamera reports completion in Update.
                _current_agent.AI.BossGM.DontUpdateCamera = true;
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }

            // Because the boss destroy the laser without stopping the sound
            if (_current_agent.AI.LoopingSound != null)
            {
                // Only a paused or playing sound is stopped and its reference cleared; a sound in
                // neither state keeps its reference.
                if (_current_agent.AI.LoopingSound.IsPaused || _current_agent.AI.LoopingSound.IsPlaying)
                {
                    _current_agent.AI.LoopingSound.Stop(AudioStopOptions.AsAuthored);
                    _current_agent.AI.LoopingSound = null;
                }
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                // The sequence starts only once LerpCamera reports true, and the death sound plays
                // once, on that switch.
                if (_current_agent.AI.BossGM.LerpCamera())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)JunkBossAgent.States.JunkDead);

                    // SOUND BOSS Death
                    SP_Game.AudioManager.PlaySound("Boss_Generic_Death_01");
                }
            }
            else if (_phase == 1)
            {
                // Shakes for SHAKING_TIME seconds; the return skips the shake on the switching
                // frame.
                if (_current_agent.GetTimeElapsedInCurState() >= SHAKING_TIME)
                {
                    _phase++;
                    _current_agent.ForceSetState((int)JunkBossAgent.States.JunkDead);
                    return;
                }

                _current_agent.AI.Shake(_ref_position, -0.2f, 0.2f);
            }
            else if (_phase == 2)
            {
                // Holds DEAD_DURATION seconds after the explosion is played in Enter before the
                // camera restore.
                if (_current_agent.GetTimeElapsedInCurState() >= DEAD_DURATION)
                {
                    _phase++;
                    _current_agent.ForceSetState((int)JunkBossAgent.States.JunkDead);
                }
            }
            else if (_phase == 3)
            {
                // Player and camera are released before the boss is marked exploded and killed.
                if (_current_agent.AI.BossGM.RestoreCamera())
                {
                    _current_agent.AI.BossGM.UnFreezePlayer(true);
                    _current_agent.AI.BossGM.DontUpdateCamera = false;
                    _current_agent.AI.Boss.SetExploded();
                    _current_agent.AI.Boss.Kill();
                }
            }
        }

        public override void Exit() { }
    }

    /// <summary>
    /// State machine of the junk boss head; its states reach the shared JunkBossAI through AI.
    /// </summary>
    public class JunkBossAgent : FiniteStateMachine
    {
        /// <summary>
        /// State ids of the junk head. They are the matching EnnemyState values, so the ids that
        /// JunkBossAI sets directly (EnnemyState.EMP, EnnemyState.Dead) land on JunkEMP and
        /// JunkDead.
        /// </summary>
        public enum States
        {
            JunkChasing = (int)EnnemyState.Chasing,
            JunkThinking = (int)EnnemyState.Think,
            JunkEMP = (int)EnnemyState.EMP,
            JunkWait = (int)EnnemyState.Waiting,
            JunkPreparing = (int)EnnemyState.Preparing,
            JunkNervous = (int)EnnemyState.Nervous,
            JunkIntro = (int)EnnemyState.Intro,
            JunkRoomIntro = (int)EnnemyState.RoomIntro,
            JunkBossIntro = (int)EnnemyState.BossIntro,
            JunkAiming = (int)EnnemyState.Aiming,
            JunkPrepareHooking = (int)EnnemyState.PrepareHooking,
            JunkHooking = (int)EnnemyState.Hooking,
            JunkDead = (int)EnnemyState.Dead
        }

        public float WaitDuration;
        public JunkBossAI AI;

        public JunkBossAgent(JunkBossAI current_AI)
            : base()
        {
            WaitDuration = 1;
            AI = current_AI;
        }

        public void Init()
        {
            // Each state object is created once and reused, so fields such as JunkThinking's timer
            // or JunkDead's _phase carry over between entries.
            StatesArray[(int)States.JunkRoomIntro] = new JunkRoomIntro(this);
            StatesArray[(int)States.JunkBossIntro] = new JunkBossIntro(this);
            StatesArray[(int)States.JunkIntro] = new JunkIntro(this);
            StatesArray[(int)States.JunkWait] = new JunkWait(this);
            StatesArray[(int)States.JunkPreparing] = new JunkPreparing(this);
            StatesArray[(int)States.JunkChasing] = new JunkChasing(this);
            StatesArray[(int)States.JunkAiming] = new JunkAiming(this);
            StatesArray[(int)States.JunkPrepareHooking] = new JunkPrepareHooking(this);
            StatesArray[(int)States.JunkHooking] = new JunkHooking(this);
            StatesArray[(int)States.JunkNervous] = new JunkNervous(this);
            StatesArray[(int)States.JunkThinking] = new JunkThinking(this);
            StatesArray[(int)States.JunkDead] = new JunkDead(this);
            StatesArray[(int)States.JunkEMP] = new JunkEMP(this);

            // All states are registered before FirstInit, which starts the machine in
            // JunkRoomIntro.
            FirstInit((int)States.JunkRoomIntro, 0);
        }
    }
}
