/*
 * Holds the state machine for the junk boss's hands. The constructor only stores the hand AI, and
 * Init fills StatesArray with one State object per hand state, fourteen in all, then starts the
 * machine in JunkHandIntro. Each State casts its owner back to this type to reach AI and
 * TeleportNextState. That is why a state that teleports sets TeleportNextState before switching to
 * JunkHandTeleport.
 */
using Microsoft.Xna.Framework;
using IxnoVik.Entities.AI;
using FlatRedBall;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.AI
{
    public class JunkHandBossAgent : FiniteStateMachine
    {
        public JunkBossHandAI AI;
        /// <summary>
        /// Read by JunkHandTeleport when its teleport completes to pick the state that follows.
        /// </summary>
        public EnnemyState TeleportNextState;

        public bool AllowLerp;

        public JunkHandBossAgent(JunkBossHandAI current_AI)
        {
            AI = current_AI;
        }

        /// <summary>
        /// Must run before the machine is used, since no state exists until this fills the array;
        /// each entry is indexed by its EnnemyState value and registered before FirstInit starts
        /// the machine.
        /// </summary>
        public void Init()
        {
            StatesArray[(int)EnnemyState.JunkHandIntro] = new JunkHandIntro(this);
            StatesArray[(int)EnnemyState.JunkHandRoomIntro] = new JunkHandRoomIntro(this);
            StatesArray[(int)EnnemyState.JunkHandWait] = new JunkHandWait(this);
            StatesArray[(int)EnnemyState.JunkHandPreparing] = new JunkHandPreparing(this);
            StatesArray[(int)EnnemyState.JunkHandReach] = new JunkHandReach(this);
            StatesArray[(int)EnnemyState.JunkHandChasing] = new JunkHandChasing(this);
            StatesArray[(int)EnnemyState.JunkHandPrepareClapping] = new JunkHandPrepareClaping(this);
            StatesArray[(int)EnnemyState.JunkHandClapping] = new JunkHandClaping(this);
            StatesArray[(int)EnnemyState.JunkHandCaught] = new JunkHandCaught(this);
            StatesArray[(int)EnnemyState.JunkHandCrush] = new JunkHandCrush(this);
            StatesArray[(int)EnnemyState.JunkHandShoot] = new JunkHandShoot(this);
            StatesArray[(int)EnnemyState.JunkHandTeleport] = new JunkHandTeleport(this);
            StatesArray[(int)EnnemyState.JunkHandEMP] = new JunkHandEMP(this);
            StatesArray[(int)EnnemyState.JunkHandDead] = new JunkHandDead(this);

            // Initial state
            FirstInit((int)EnnemyState.JunkHandIntro, 0.0f);
            AllowLerp = false;
        }
    }
}
