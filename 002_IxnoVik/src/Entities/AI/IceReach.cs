/*
 * Moves the boss into its machine in three steps under the EVOLUTION2 id, forcing that id again
 * between steps so Enter can set up the next step. Step 0 lerps the boss to a point 4 units below
 * MachinePosition, step 1 polls JumpToMachine, and step 2 restores the camera. The last step
 * unfreezes the player, lets the camera update again and hands over to BOSSATTACK.
 */
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    class IceReach : State
    {
        IceBossAgent _current_agent = null;
        int _phase;
        public override string GetName()
        {
            return "IceReach";
        }

        public IceReach(FiniteStateMachine agent)
             : base(agent, (int)IceStateType.EVOLUTION2)
        {
            _current_agent = Agent as IceBossAgent;
            _phase = 0;
        }

        public override void Enter()
        {
            if (_phase == 0)
            {
                _current_agent.AI.LerpVelocity = 1.5f;
                _current_agent.AI.CurrentVelocity = 0.0f;
                // The target is MachinePosition minus 4 on Y. With the machine at (0, 9, 0), the
                // boss heads for (0, 5, 0), while Chase keeps it facing the machine.
                _current_agent.AI.PrepareLerp(_current_agent.AI.Boss.MachinePosition - 4.0f * Vector3.UnitY);
            }
            else if (_phase == 2) 
            {
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }
        }

        public override void Update()
        {
            if (_phase == 0)
            {
                // LerpPosition returns true on arrival, and only then are the jump prepared and
                // the pilot sound played.
                if (_current_agent.AI.LerpPosition()) 
                {
                    _current_agent.AI.Boss.PrepareJump();
                    _current_agent.ForceSetState((int)IceStateType.EVOLUTION2);
                    _phase++;
                    SP_Game.AudioManager.PlaySound("Boss_05_Ship_Pilot");
                }
                _current_agent.AI.Chase(_current_agent.AI.Boss.MachinePosition);
                _current_agent.AI.UpdateOrientation();
            }
            else if (_phase == 1)
            {
                if (_current_agent.AI.Boss.JumpToMachine())
                {
                    _current_agent.ForceSetState((int)IceStateType.EVOLUTION2);
                    _phase++;
                }
            }
            else
            {
                if (_current_agent.AI.BossGM.RestoreCamera()) 
                {
                    // Cleared before leaving so a later EVOLUTION2 entry starts with the lerp
                    // again. DontUpdateCamera is the flag IceStuck set to true before its camera
                    // move.
                    _phase = 0; //Reinitialize state for all others enter after
                    _current_agent.AI.BossGM.UnFreezePlayer(false);
                    _current_agent.AI.BossGM.DontUpdateCamera = false;
                    _current_agent.SetState((int)IceStateType.BOSSATTACK);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
