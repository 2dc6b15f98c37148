/*
 * Builds the ice boss's state machine. Init creates one state object per IceBossEnums slot, and
 * hands each one this agent so it can reach the shared IceBossAI through the AI field. It then
 * passes the room-intro slot to FirstInit. The constructor must supply the AI before any state
 * runs, because the states read it through the agent. Init must run before any state change, since
 * StatesArray holds nothing until then.
 */
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    public class IceBossAgent : FiniteStateMachine
    {
        /// <summary>
        /// The slots IceBossAI sets from outside the states.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// These three names reuse the slot numbers of the IceBossEnums states that IceBossAI
            /// switches to directly.
            /// </summary>
            EMP = (int)IceBossEnums.STATE_EMP,
            Hooking = (int)IceBossEnums.STATE_HOOK,
            Dead = (int)IceBossEnums.STATE_DEAD,
        }

        public IceBossAI AI;

        public IceBossAgent(IceBossAI current_AI)
        {
            AI = current_AI;
        }

        public void Init()
        {
            // Load all States
            StatesArray[(int)IceBossEnums.STATE_INTRO] = new IceIntro(this);
            StatesArray[(int)IceBossEnums.STATE_ROOM_INTRO] = new IceRoomIntro(this);
            StatesArray[(int)IceBossEnums.STATE_BOSS_INTRO] = new IceBossIntro(this);
            StatesArray[(int)IceBossEnums.STATE_PREPARE_BAIT] = new IcePrepare(this);
            StatesArray[(int)IceBossEnums.STATE_CHASE] = new IceChase(this);
            StatesArray[(int)IceBossEnums.STATE_HOOK] = new IceHook(this);
            StatesArray[(int)IceBossEnums.STATE_WAIT] = new IceWait(this);
            StatesArray[(int)IceBossEnums.STATE_EVADE] = new IceEvade(this);
            StatesArray[(int)IceBossEnums.STATE_WANDER] = new IceWander(this);
            StatesArray[(int)IceBossEnums.STATE_TELEPORT] = new IceTeleport(this);
            StatesArray[(int)IceBossEnums.STATE_STUCK] = new IceStuck(this);
            StatesArray[(int)IceBossEnums.STATE_NERVOUS] = new IceNervous(this);
            StatesArray[(int)IceBossEnums.STATE_REACH] = new IceReach(this);
            StatesArray[(int)IceBossEnums.STATE_HIDING] = new IceHiding(this);
            StatesArray[(int)IceBossEnums.STATE_DODGE] = new IceDodging(this);
            StatesArray[(int)IceBossEnums.STATE_DEAD] = new IceDead(this);
            StatesArray[(int)IceBossEnums.STATE_EMP] = new IceEMP(this);

            // The starting slot is STATE_ROOM_INTRO, not STATE_INTRO, so the IceIntro object is
            // built here but not chosen.
            FirstInit((int)IceBossEnums.STATE_ROOM_INTRO, 0f);
        }
    }
}
