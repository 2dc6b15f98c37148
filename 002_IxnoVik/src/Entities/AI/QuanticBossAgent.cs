using Microsoft.Xna.Framework.Audio;
using IxnoVik.GlobalDataClasses;


namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Finite state machine of the quantic boss; Init must run before it is updated so every state
    /// slot is filled.
    /// </summary>
    public class QuanticBossAgent : FiniteStateMachine
    {
        public const float MAX_LIFE_PHASE1 = 300.0f;
        public const float MAX_LIFE_PHASE2 = 800.0f;

        /// <summary>
        /// Slots of the states in StatesArray. Each slot is the EnnemyState of the same behaviour,
        /// since QuanticBossAI reads the current state back as an EnnemyState (Dead, EMP).
        /// </summary>
        public enum States
        {
            Chasing = (int)EnnemyState.Chasing,
            Wander = (int)EnnemyState.Wander,
            Evading = (int)EnnemyState.Evading,
            Dodging = (int)EnnemyState.Dodging,
            Think = (int)EnnemyState.Think,
            EMP = (int)EnnemyState.EMP,
            Waiting = (int)EnnemyState.Waiting,
            Preparing = (int)EnnemyState.Preparing,
            Stuck = (int)EnnemyState.Stuck,
            Intro = (int)EnnemyState.Intro,
            RoomIntro = (int)EnnemyState.RoomIntro,
            BossIntro = (int)EnnemyState.BossIntro,
            Crush = (int)EnnemyState.Crush,
            Hiding = (int)EnnemyState.Hiding,
            Dead = (int)EnnemyState.Dead,
        }

        /// <summary>
        /// The same slots under the names some states use. NAVIGATING is QuanticWander; PHASE3_IN
        /// is QuanticWaiting, the shared transition state whose later entries start fight phase 3.
        /// </summary>
        public enum AgentState
        {
            NAVIGATING = (int)States.Wander,
            DODGING = (int)States.Dodging,
            EMP = (int)States.EMP,
            PHASE3_IN = (int)States.Waiting,
            CRUSH = (int)States.Crush,
            HIDING = (int)States.Hiding,
            DEAD = (int)States.Dead,
        }

        // The same slots as ints. STATE_TETRO_INIT, the end of the maze chase, starts fight phase 2
        // in QuanticDodging; STATE_PLAYER, once the pong walls stand, is QuanticWander, the ball.
        public const int STATE_ROOM_INTRO = (int)States.RoomIntro;
        public const int STATE_INTRO = (int)States.Intro;
        public const int STATE_INTRO_BOSS = (int)States.BossIntro;
        public const int STATE_CHASING = (int)States.Chasing;
        public const int STATE_PREPARING = (int)States.Preparing;
        public const int STATE_WAITING = (int)States.Waiting;
        public const int STATE_THINK = (int)States.Think;
        public const int STATE_STUCK = (int)States.Stuck;
        public const int STATE_TETRO_INIT = (int)States.Dodging;
        public const int STATE_PLAYER = (int)States.Wander;


        public QuanticBossAI AI;
        public bool HasFail;
        public Cue _sound_loop;

        public QuanticBossAgent(QuanticBossAI current_AI)
        {
            this.AI = current_AI;
        }


        public void Init()
        {
            // Every state is built here once, so state objects and the phase fields inside them
            // live as long as the agent.
            StatesArray[(int)States.RoomIntro] = new QuanticRoomIntro(this);
            StatesArray[(int)States.BossIntro] = new QuanticBossIntro(this);
            StatesArray[(int)States.Intro] = new QuanticIntro(this);
            StatesArray[(int)States.Chasing] = new QuanticChasing(this);
            StatesArray[(int)States.Preparing] = new QuanticPreparing(this);
            StatesArray[(int)States.Waiting] = new QuanticWaiting(this);
            StatesArray[(int)States.Think] = new QuanticThink(this);
            StatesArray[(int)States.Stuck] = new QuanticStuck(this);
            StatesArray[(int)States.Dodging] = new QuanticDodging(this);
            StatesArray[(int)States.Wander] = new QuanticWander(this);
            StatesArray[(int)States.EMP] = new QuanticEMP(this);
            StatesArray[(int)States.Dead] = new QuanticDead(this);
            StatesArray[(int)States.Crush] = new QuanticCrush(this);
            StatesArray[(int)States.Hiding] = new QuanticHiding(this);
            StatesArray[(int)States.Evading] = new QuanticEvading(this);
            // On Stage7Screen the machine starts straight in the final Evading sequence; on any
            // other stage it starts at the room intro.
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                this.FirstInit((int) States.Evading, 0.0f);
            else
                this.FirstInit((int)States.RoomIntro, 0.0f);
            this.HasFail = false;
        }
    }
}
