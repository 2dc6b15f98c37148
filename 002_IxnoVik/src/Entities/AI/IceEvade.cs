/*
 * Sends the boss into hiding, plays one dialog line, and moves to TELEPORT once the dialog box is
 * closed. CanPopXp stays off for the whole state: Enter clears it and Exit sets it back.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
    class IceEvade : State
    {
        IceBossAgent _current_agent = null;
        /// <summary>
        /// Set the first time Hide reports done and never cleared. The line is therefore launched
        /// at most once per instance, even if the state is entered again.
        /// </summary>
        bool _launch_dialog;
        public override string GetName()
        {
            return "IceEvade";
        }

        public IceEvade(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.HIDE)
        {
            _current_agent = Agent as IceBossAgent;
            _launch_dialog = false;
        }

        public override void Enter()
        {
            _current_agent.AI.CanPopXp = false;
            _current_agent.AI.Boss.PrepareToHide();
        }

        public override void Update()
        {
            if (_current_agent.AI.Boss.Hide())
            {
                if (!_launch_dialog) 
                {
                    // With NoDialogMode on, no line is shown, but the flag is still set, so the
                    // move to TELEPORT waits only on IsOpen.
                    if (!((GameplayScreen)ScreenManager.CurrentScreen).NoDialogMode)
                    {
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "IceBossIntro5", 0.025f);
                    }
                    _launch_dialog = true;
                }
                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen) 
                {
                    _current_agent.SetState((int)IceStateType.TELEPORT);
                }
            } 
           
        }

        public override void Exit()
        {
            _current_agent.AI.CanPopXp = true;
        }
    }
}
