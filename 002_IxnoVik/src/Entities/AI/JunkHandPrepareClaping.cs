/*
 * Winds up a clap for a fixed 0.6 s. Enter computes the clap, rolls whether it will actually fire
 * and starts the clap sound. Update shakes the hands until the time is up, then either goes to
 * Clap or, on a failed roll, goes back to Reach and stops the sound.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework.Audio;

namespace IxnoVik.Entities.AI
{
    class JunkHandPrepareClaping : State
    {
        #region Constants
        
        private const float PREPARING_DURATION = 0.6f;
        #endregion

        private JunkHandBossAgent _current_agent;
        private bool _can_launch_slap;
        private Cue _clap_sound;

        public override string GetName()
        {
            return "JunkHandPrepareClaping";
        }

        public JunkHandPrepareClaping(FiniteStateMachine agent) : base(agent, (int)JunkHandBossState.PrepareClap)
        {
            _current_agent = State.Agent as JunkHandBossAgent;
        }

        public override void Enter() 
        {
            _current_agent.AI.Boss.ComputeClap();
            // NextDouble is in [0, 1), so the clap fires about 70% of the time.
            _can_launch_slap = FlatRedBallServices.Random.NextDouble() > 0.3;

            _current_agent.AI.Boss.PrepareShakeHand();

            _clap_sound = SP_Game.AudioManager.PlaySound("Boss_04_Hand_Clap");
        }

        public override void Update() 
        {
            // The time is measured from entry into this state, so the shake lasts
            // PREPARING_DURATION whichever branch follows.
            if (_current_agent.GetTimeElapsedInCurState() >= PREPARING_DURATION)
            {
                if (_can_launch_slap)
                {
                    _current_agent.SetState((int)JunkHandBossState.Clap);
                }
                else
                {
                    _current_agent.SetState((int)JunkHandBossState.Reach);
                    // A skipped clap still raises NbClap, so landed and skipped claps both use up
                    // one of Reach's attempts.
                    _current_agent.AI.NbClap++;
                    if (_clap_sound != null)
                    {
                        _clap_sound.Stop(AudioStopOptions.AsAuthored);
                    }
                }
            }
            else
            {
                // Execute an offset
                _current_agent.AI.Boss.ShakeHand(-0.2f, 0.2f);
            }
        }

        public override void Exit() { }
    }
}
