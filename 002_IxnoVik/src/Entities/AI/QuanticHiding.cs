/*
 * Scripted rock-paper-scissors finale run as numbered steps in _phase. Step 0 shows an opening
 * dialog, and step 1 waits for the player's choice to be validated. Step 2 pauses briefly and then
 * jumps to the round held in _index_phase. Rounds 3 to 6 each set a fixed boss answer, and step 10
 * shows the result before looping back to step 1. After the fourth round the boss is destroyed
 * through steps 11 and 12, and step 13 starts the next mode. Enter and Update both branch on
 * _phase, and every transition sets it before calling ForceSetState with HIDING.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class QuanticHiding : State
    {
        private const float FADE_IN_DURATION = 3f;
        private const float DEFAULT_DURATION = 1f;
        private const float THINK_DURATION = 0.25f;
        private const float RESULT_DURATION = 2f;
        private const float EXPLODE_DURATION = 2.5f;

        private QuanticBossAgent _current_agent;

        /// <summary>
        /// Lets each dialog launch only once per step. Enter clears it for steps 1 and 10, which
        /// lets the next dialog run.
        /// </summary>
        private bool _launch_dialog;
        private int _phase;
        /// <summary>
        /// The next round to play, starting at 3. Each round adds one, so the rounds go 3, 4, 5 and
        /// 6 in order, and reaching 7 means all four are done.
        /// </summary>
        private int _index_phase;

        public override string GetName() { return "QuanticHiding"; }

        public QuanticHiding(FiniteStateMachine agent)
            : base(agent, (int)QuanticBossAgent.AgentState.HIDING)
        {
            _current_agent = State.Agent as QuanticBossAgent;
            _launch_dialog = false;
            _phase = 0;
            _index_phase = 3;
        }

        public override void Enter()
        {
            // Every entry clears CanBeTouch, so the boss can't be hit at any point of this
            // sequence.
            _current_agent.AI.CanBeTouch = false;

            if (_phase == 1)
            {
                // Step 1 setup clears the previous boss answer and the player's validation, and it
                // lets the player move so a new choice can be made.
                _current_agent.AI.Boss.ResetRepsonse();
                _current_agent.AI.BossGM.ResetRPSValidation();
                _current_agent.AI.BossGM.UnFreezePlayer(false);
                _launch_dialog = false;
            }
            else if (_phase == 10)
                _launch_dialog = false;
            else if (_phase == 11)
                _current_agent.AI.Boss.PrepareExplodeByPlayer();
            else if(_phase == 13)
                _current_agent.AI.BossGM.InitializeFredMode();
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
                {
                    if (!_launch_dialog)
                    {
                        _launch_dialog = true;
                        if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                            SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS1", 0.025f);
                    }
                    if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                    {
                        _phase++;
                        _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                    }
                }
            }
            else if (_phase == 1)
            {
                // The player is frozen once a choice is validated, and unfrozen again by the step
                // 1 setup of the next round.
                if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION && 
                    _current_agent.AI.BossGM.CheckRPSValidation())
                {
                    SP_Game.AudioManager.PlaySound("Boss_06_Janken_SignAppear_End_01");

                    _phase++;
                    _current_agent.AI.BossGM.FreezePlayer();
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
            else if (_phase == 2)
            {
                // The jump target comes from _index_phase, so each round's outcome is fixed by how
                // many rounds have been played, not by anything this class reads from the player.
                if (_current_agent.GetTimeElapsedInCurState() >= THINK_DURATION)
                {
                    _phase = _index_phase;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
            else if (_phase == 3)
            {
                if (!_launch_dialog)
                {
                    _launch_dialog = true;
                    if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS2", 0.025f);
                }
                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    // Round 3 always ends in a draw via SetBossSameResponse.
                    SP_Game.AudioManager.PlaySound("Boss_06_Janken_Draw_01");

                    _current_agent.AI.Boss.SetBossSameResponse();
                    _index_phase++;
                    _phase = 10;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
            else if (_phase == 4)
            {
                if (!_launch_dialog)
                {
                    _launch_dialog = true;
                    if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS3", 0.025f);
                }
                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    // Round 4 plays the win sound with SetBossFalseResponse, and round 5 plays the
                    // lose sound with SetBossGoodResponse.
                    SP_Game.AudioManager.PlaySound("Boss_06_Janken_Win_01");

                    _current_agent.AI.Boss.SetBossFalseResponse();
                    _index_phase++;
                    _phase = 10;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
            else if (_phase == 5)
            {
                if (!_launch_dialog)
                {
                    _launch_dialog = true;
                    if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS4", 0.025f);
                }
                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    SP_Game.AudioManager.PlaySound("Boss_06_Janken_Lose_01");

                    _current_agent.AI.Boss.SetBossGoodResponse();
                    _index_phase++;
                    _phase = 10;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
            else if (_phase == 6)
            {
                if (!_launch_dialog)
                {
                    _launch_dialog = true;
                    if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS5", 0.025f);
                }
                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    SP_Game.AudioManager.PlaySound("Boss_06_Janken_Error_01");

                    // Round 6 also stops the shared ambience loop started in QuanticDead and
                    // clears the field, so later states can start their own loop.
                    if(_current_agent._sound_loop != null)
                    {
                        _current_agent._sound_loop.Stop(AudioStopOptions.AsAuthored);
                        _current_agent._sound_loop = null;
                    }

                    _current_agent.AI.Boss.SetBossNrollResponse();
                    _index_phase++;
                    _phase = 10;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
            else if (_phase == 10)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= RESULT_DURATION)
                {
                    // Trace: round 3 raises the index to 4 and shows QuanticRPS6, round 4 raises
                    // it to 5 and shows QuanticRPS7, and round 5 raises it to 6 and shows
                    // QuanticRPS8. Round 6 raises it to 7 and takes this branch, with the HalError
                    // dialog and the boss death sound.
                    if (_index_phase == 7)
                    {
                        if (!_launch_dialog)
                        {
                            _launch_dialog = true;
                            if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                                SP_Game.HUDManager.DialogBox.LaunchDialog("HalError", "QuanticRPS9", 0.025f);
                        }
                        if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                        {
                            _phase = 11;
                            _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                            SP_Game.AudioManager.PlaySound("Boss_06_Janken_BossDeath_01");
                        }
                    }
                    else
                    {
                        if (!_launch_dialog)
                        {
                            _launch_dialog = true;
                            if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                            {
                                // _index_phase here is already one past the round just played, so
                                // the values 4, 5 and 6 pick the dialogs for rounds 3, 4 and 5.
                                if (_index_phase == 4)
                                    SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS6", 0.025f);
                                else if (_index_phase == 5)
                                    SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS7", 0.025f);
                                else if (_index_phase == 6)
                                    SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "QuanticRPS8", 0.025f);
                            }
                        }
                        if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                        {
                            // Back to step 1, whose Enter setup resets the answer and the
                            // validation for the next round.
                            _phase = 1;
                            _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                        }
                    }
                }
            }
            else if (_phase == 11)
            {
                // Step 11 setup called PrepareExplodeByPlayer. DestroyByPlayer is then polled
                // until it returns true, and bloom is saved before the explosion step.
                if (_current_agent.AI.Boss.DestroyByPlayer())
                {
                    _phase = 12;
                    RenderManager.Instance.SaveBloom();
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
            else if (_phase == 12)
            {
                // After EXPLODE_DURATION (2.5) seconds the boss is marked exploded and killed. The
                // screen goes black, the player's ship is shown, the plate is hidden and RPS_Mode
                // is turned off. Step 13's Enter then calls InitializeFredMode, and step 13 has no
                // Update branch.
                if (_current_agent.GetTimeElapsedInCurState() >= EXPLODE_DURATION)
                {
                    _current_agent.AI.Boss.SetExploded();
                    _current_agent.AI.Boss.Kill();
                    RenderManager.Instance.BlackScreen();
                    _current_agent.AI.BossGM.PlayerInstance.ShipModel.Visible = true;
                    _current_agent.AI.BossGM.SetPlateVisible(false);
                    _phase = 13;
                    _current_agent.AI.BossGM.RPS_Mode = false;
                    _current_agent.ForceSetState((int)QuanticBossAgent.AgentState.HIDING);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
