/*
 * Drives the wandering attack between teleports. Enter launches stalactites chosen by Boss.Phase
 * and the stage. Update fires bursts of shots in all directions and, in phase 2, drops stalactites
 * from the top on a timer. After DEFAULT_DURATION the agent goes to EVOLUTION if the life tracked
 * by LifeLost is used up, and back to TELEPORT otherwise. The camera shakes on every entry, and
 * rotation and velocity are updated each frame.
 */
using System;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
    class IceWander : State
    {
        // --- Constant ---
        const float SHOOT_TIME = 1f;
        const float DEFAULT_DURATION = 3f;

        const float SPEED_MIN = 10.0f;
        const float SPEED_MAX = 12.0f;

        const float SPEED_MIN_PHASE2 = 12.0f;
        const float SPEED_MAX_PHASE2 = 14.0f;

        const float UP_LAUNCH_TIME = 0.5f;

        const float SPEED_UP_MIN = 18.0f;
        const float SPEED_UP_MAX = 20.0f;

        const int NB_DEFAULT_SHOT = 4;
        const int NB_PHASE2_SHOT = 6;
        const int NB_PHASE3_SHOT = 8;

        /// <summary>
        /// Caps the bursts per entry. _nb_rafale is reset in Enter.
        /// </summary>
        const int MAX_RAFALE = 5;

        const int NB_STALACTITE_PHASE2 = 8;
        // ----------------

        IceBossAgent _current_agent = null;
        /// <summary>
        /// Starts at 4, becomes 6 in phase 1 and 8 in phase 2. Phase 0 keeps the earlier value.
        /// </summary>
        private int _nb_shot;
        private int _nb_rafale;
        private int _nb_tp_done;
        private float _shoot_timer;
        /// <summary>
        /// Only reset and read in phase 2.
        /// </summary>
        private float _wave_timer;

        /// <summary>
        /// Returns the debug name of the state
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "IceWander";
        }

        public IceWander(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.CHASE_AIM)
        {
            _current_agent = Agent as IceBossAgent;
            _nb_rafale = 0;
            _nb_tp_done = 0;
            _nb_shot = NB_DEFAULT_SHOT;
            _shoot_timer = 0.0f;
        }

        /// <summary>
        /// Called when entereing the state
        /// </summary>
        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0.0f;
            _current_agent.AI.RotationZVelocity = 2.0f;
            _shoot_timer = 0.0f;
            _current_agent.AI.Boss.SetAlpha(1.0f);
            _nb_rafale = 0;
            if (_current_agent.AI.Boss.Phase == 1) 
            {
                _nb_shot = NB_PHASE2_SHOT;
            }
            if (_current_agent.AI.Boss.Phase == 2) 
            {
                _nb_shot = NB_PHASE3_SHOT;
            }

            if (_current_agent.AI.Boss.Phase == 0)
            {
                float speed_min = SPEED_MIN;
                float speed_max = SPEED_MAX;

                // Stage7Screen raises both speed limits by half: 10 to 12 becomes 15 to 18 in
                // phase 0, and 12 to 14 becomes 18 to 21 in phase 1.
                if (GlobalDatas.Instance.CurrentStage == "Stage7Screen") 
                {
                    speed_min *= 1.5f;
                    speed_max *= 1.5f;
                }

                // The side is a coin toss. NextDouble at or above 0.5 launches from the right with
                // the sound emitter at x -15; otherwise the launch is from the left with the
                // emitter at x 15.
                if (FlatRedBallServices.Random.NextDouble() >= 0.5) 
                {
                    _current_agent.AI.LaunchstalactiteRightPhase1(speed_min, speed_max, 5.0f);
                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(-15.0f, 0.0f, 0.0f);
                }
                else 
                {
                    _current_agent.AI.LaunchstalactiteLeftPhase1(speed_min, speed_max, 5.0f);
                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(15.0f, 0.0f, 0.0f);
                }
                SP_Game.AudioManager.Play3DSound("Boss_05_Iceberg_Shot");
            }
            else if (_current_agent.AI.Boss.Phase == 1)
            {
                float speed_min = SPEED_MIN_PHASE2;
                float speed_max = SPEED_MAX_PHASE2;

                if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                {
                    speed_min *= 1.5f;
                    speed_max *= 1.5f;
                }

                if (FlatRedBallServices.Random.NextDouble() >= 0.5)
                {
                    _current_agent.AI.LaunchstalactiteRight(NB_STALACTITE_PHASE2, speed_min, speed_max, 4.0f);
                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(-15.0f, 0.0f, 0.0f);
                }
                else
                {
                    _current_agent.AI.LaunchstalactiteLeft(NB_STALACTITE_PHASE2, speed_min, speed_max, 4.0f);
                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(15.0f, 0.0f, 0.0f);
                }
                SP_Game.AudioManager.Play3DSound("Boss_05_Iceberg_Shot");
            }
            else 
            {
                // Phase 2 launches nothing on entry. Starting this timer at zero makes the first
                // top launch come 0.5 s later in Update.
                _wave_timer = 0.0f;
            }

            // Every entry shakes the camera with length 3 and power 0.1, whatever the phase.
            _current_agent.AI.BossGM.CameraShake = 3.0f;
            _current_agent.AI.BossGM.CameraShakePower = 0.1f;
        }

        /// <summary>
        /// Called while executing the state
        /// </summary>
        public override void Update()
        {
            // Checked every frame once 3 s have passed. The shooting and wave code below still
            // runs on the frame SetState is issued.
            if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION) 
            {
                if (_current_agent.AI.Boss.LifeLost <= 0.0f)
                {
                    // Used-up life ends the teleport loop. CanPopXp is turned off and the boss is
                    // made fully opaque before EVOLUTION, where IceStuck takes over.
                    _current_agent.AI.Boss.ResetLifeLost(true);
                    _current_agent.AI.CanPopXp = false;
                    _current_agent.AI.Boss.SetAlpha(1.0f);
                    _current_agent.SetState((int)IceStateType.EVOLUTION);
                }
                else
                {
                    _nb_tp_done++;
                    // Otherwise the boss is hidden with collision mode 1 and the prepare-teleport
                    // effect plays before TELEPORT, which sends it back here as CHASE_AIM.
                    _current_agent.AI.Boss.ActivateCollision(1);
                    _current_agent.AI.Boss.Model.Visible = false;
                    _current_agent.AI.Boss.PlayPrepTeleport();
                    _current_agent.SetState((int)IceStateType.TELEPORT);
                }
            }

            // A burst fires once _shoot_timer reaches SHOOT_TIME and fewer than MAX_RAFALE bursts
            // have gone out in this entry. The frame that fires adds no time, so each gap is
            // slightly longer than 1 s.
            if (_shoot_timer >= SHOOT_TIME && _nb_rafale < MAX_RAFALE)
            {
                _nb_rafale++;
                _shoot_timer = 0.0f;
                _current_agent.AI.Boss.ShootInAllDirection(_nb_shot, new Vector2(8.0f, 8.0f));
            }
            else 
            {
                _shoot_timer += TimeManager.SecondDifference;
            }

            if (_current_agent.AI.Boss.Phase == 2)
            {
                // A wave falls from the top every UP_LAUNCH_TIME of 0.5 s, at the base speeds 10
                // to 12. Stage7Screen raises these to 12.5 to 15, using 1.25 here instead of the
                // 1.5 of the entry launches.
                if (_wave_timer >= UP_LAUNCH_TIME)
                {
                    float speed_min = SPEED_MIN;
                    float speed_max = SPEED_MAX;

                    if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    {
                        speed_min *= 1.25f;
                        speed_max *= 1.25f;
                    }

                    SP_Game.AudioManager.PlaySound("Boss_05_Iceberg_Fall");
                    _current_agent.AI.LaunchstalactiteFromTop(speed_min, speed_max, 5.0f);
                    _wave_timer = 0.0f;
                }
                else
                {
                    _wave_timer += TimeManager.SecondDifference;
                }
            }

            // Runs every frame, including the one on which the state changes.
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
