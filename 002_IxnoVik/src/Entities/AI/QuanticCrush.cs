/*
 * Scripted boss transition state that runs as a four-step sequence selected by _phase. It blacks
 * out the screen and strips the player's HUD and items, fades bloom back in, builds the phase-4
 * arena and the rock-paper-scissors setup, then moves the boss to a fixed final position before
 * handing over to HIDING. Enter keys its one-off setup on _phase, and each Update step sets the
 * next _phase before asking for CRUSH again through ForceSetState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class QuanticCrush : State
    {
        private const float DEFAULT_DURATION = 1f;
        private const float FADE_IN_DURATION = 3f;

        private QuanticBossAgent _current_agent;
        /// <summary>
        /// Step counter: 0 is the fade-in, 1 the arena build, 2 the rock-paper-scissors build and 3
        /// the final move. Enter and Update both branch on it, and nothing here sets it back to 0.
        /// </summary>
        private int _phase;

        public override string GetName() { return "QuanticCrush"; }

        public QuanticCrush(FiniteStateMachine agent)
            : base(agent, (int)QuanticBossAgent.AgentState.CRUSH)
        {
            // The as-cast gives null if the machine is not a QuanticBossAgent, and every member
            // below dereferences this field.
            _current_agent = State.Agent as QuanticBossAgent;
            _phase = 0;
        }

        public override void Enter()
        {
            // Step 0 setup clears the player's items and HUD, switches the AI into RPSMode,
            // restores bloom and starts phase 4, then blacks the screen so step 0 of Update can
            // fade it back in.
            if (_phase == 0)
            {
                _current_agent.AI.BossGM.HideHUD();
                _current_agent.AI.BossGM.PlayerInstance.Inventory.StripAllItems();
                _current_agent.AI.BossGM.PlayerInstance.Inventory.HideHUD();
                _current_agent.AI.BossGM.PlayerInstance.SetCursorDataVisible(false);
                _current_agent.AI.Boss.PrepareRPSPhase();
                _current_agent.AI.RPSMode = true;
                _current_agent.AI.BossGM.RestoreBloomSettings();
                _current_agent.AI.BossGM.InitialisePhase4();

                RenderManager.Instance.BlackScreen();
            }
            else if (_phase == 1)
            {
                // Step 1 shakes the camera (strength 2, power 0.2) while the arena is built.
                _current_agent.AI.BossGM.CameraShake = 2f;
                _current_agent.AI.BossGM.CameraShakePower = 0.2f;
            }
            else if (_phase == 3)
            {
                // Step 3 aims the final lerp at the fixed point (2.75, 3, 1) at velocity 1. Step 2
                // needs no branch here because Update calls PrepareRPS just before moving to it.
                _current_agent.AI.LerpVelocity = 1;
                _current_agent.AI.PrepareLerpFinal(new Vector3(2.75f, 3f, 1f));
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                // RestoreBloomByLerp is polled every frame with FADE_IN_DURATION (3), and the step
                // advances on the first frame it returns true.
                if (RenderManager.Instance.RestoreBloomByLerp(FADE_IN_DURATION))
                {
                    _phase = 1;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.CRUSH);
                }
            }
            else if (_phase == 1)
            {
                // BuildPhase4 and BuildRPS are polled the same way, and each step advances on its
                // first true result.
                if (_current_agent.AI.BossGM.BuildPhase4())
                {
                    _phase = 2;
                    _current_agent.AI.BossGM.PrepareRPS();
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.CRUSH);
                }
            }
            else if (_phase == 2)
            {
                if (_current_agent.AI.BossGM.BuildRPS())
                {
                    _phase = 3;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.CRUSH);
                }
            }
            else if (_phase == 3)
            {
                if (_current_agent.AI.LerpFinal())
                {
                    // Once LerpFinal reports arrival, the player is unfrozen and control passes to
                    // HIDING without a lock.
                    _current_agent.AI.BossGM.UnFreezePlayer(false);
                    _current_agent.ForceSetStateAndLock((int)QuanticBossAgent.AgentState.HIDING,false);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
