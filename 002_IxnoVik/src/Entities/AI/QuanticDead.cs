/*
 * Boss death sequence driven by _phase. Step 0 plays the death effects and halts combat for
 * DEFAULT_DURATION (5) seconds, and then the sequence forks. Outside arcade boss rush it goes to
 * step 1, which shows one dialog and then hands off to CRUSH with the rock-paper-scissors
 * ambience. In arcade mode with a BOSS_RUSH_LEVEL of 0 or more it goes to step 2, which blacks out
 * the screen and calls GameOver after 2 seconds. As in the other Quantic states, _phase is set
 * before ForceSetState asks for DEAD again, and Enter branches on it.
 */
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class QuanticDead : State
    {
        private const float DEFAULT_DURATION = 5f;

        private QuanticBossAgent _current_agent;
        private int _phase;
        /// <summary>
        /// Makes the step 1 dialog launch only once; Update sets it before launching and never
        /// clears it.
        /// </summary>
        private bool _launch_dialog;

        public override string GetName() { return "QuanticDead"; }

        public QuanticDead(FiniteStateMachine agent)
            : base(agent, (int)QuanticBossAgent.AgentState.DEAD)
        {
            _current_agent = State.Agent as QuanticBossAgent;
            _phase = 0;
            _launch_dialog = false;
        }

        public override void Enter()
        {
            // Step 0 setup stops the fight: the boss can no longer be hit, enemy collision checks
            // and the EMP and slow effects are off, and enemy bullets are removed. A camera shake
            // of 5 at power 0.25 then runs with the explosion.
            if (_phase == 0)
            {
                SP_Game.AudioManager.PlaySound("Boss06_Death");

                _current_agent.AI.BossGM.FreezePlayer();
                _current_agent.AI.BossGM.StopMusic();
                _current_agent.AI.CanBeTouch = false;
                _current_agent.AI.BossGM.CanCheckEnemyCollision = false;
                _current_agent.AI.Boss.Model.CurrentSPGModel.EnableEmp(false);
                _current_agent.AI.Boss.Model.CurrentSPGModel.EnableSlow(false);
                _current_agent.AI.BossGM.DestroyAllEnemyBullets();
                _current_agent.AI.ForceRestoreAllBigTetro();
                _current_agent.AI.BossGM.LaunchMasterExploder();

                _current_agent.AI.BossGM.CameraShake = 5f;
                _current_agent.AI.BossGM.CameraShakePower = 0.25f;
            }
            else if (_phase == 2)
                RenderManager.Instance.BlackScreen();
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
                {
                    // Pong flags on both the player and the AI are cleared before the fork, so
                    // neither path keeps pong mode.
                    _current_agent.AI.BossGM.PlayerInstance.SpecialPongMode = false;
                    _current_agent.AI.PongMode = false;
                    _current_agent.AI.PongReady = false;

                    // Arcade boss rush skips the dialog and the rock-paper-scissors finale; a
                    // BOSS_RUSH_LEVEL below 0 counts as not in boss rush.
                    if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
                        _phase = 2;
                    else
                        _phase = 1;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.DEAD);
                }
            }
            else if (_phase == 1)
            {
                if (!_launch_dialog)
                {
                    _launch_dialog = true;
                    // In NoDialogMode no dialog is launched, and the check below then relies only
                    // on DialogBox.IsOpen to move on.
                    if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticBoss5", 0.025f);
                }
                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    _current_agent.ForceSetStateAndLock((int)QuanticBossAgent.AgentState.CRUSH, false);

                    // _sound_loop lives on the agent and is shared with other Quantic states, so a
                    // loop is started only when none is stored. QuanticHiding later stops it and
                    // clears it.
                    if (_current_agent._sound_loop == null)
                        _current_agent._sound_loop = SP_Game.AudioManager.PlayLoopSound("Boss_06_Janken_Ambience_01");
                    SP_Game.AudioManager.PlaySound("Boss_06_Janken_Intro_01");
                }
            }
            else if(_phase == 2)
            {
                // Step 2 waits 2 seconds on the black screen set in Enter, then ends the game.
                // Step 3 has no branch in Enter or Update, so the state idles afterward.
                if (_current_agent.GetTimeElapsedInCurState() >= 2)
                {
                    _current_agent.AI.BossGM.GameOver();
                    _phase = 3;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.DEAD);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
