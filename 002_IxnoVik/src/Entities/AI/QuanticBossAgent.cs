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
        /// <summary>
        /// State ids of the quantic boss. They are the matching EnnemyState values, so the ids
        /// QuanticBossAI sets directly (EnnemyState.EMP, EnnemyState.Dead) land on the EMP and
        /// Dead states.
        /// </summary>
        public enum States
        {
            RoomIntro = (int)EnnemyState.RoomIntro,
            BossIntro = (int)EnnemyState.BossIntro,
            Intro = (int)EnnemyState.Intro,
            Chasing = (int)EnnemyState.Chasing,
            Preparing = (int)EnnemyState.Preparing,
            Waiting = (int)EnnemyState.Waiting,
            Think = (int)EnnemyState.Think,
            Stuck = (int)EnnemyState.Stuck,
            Dodging = (int)EnnemyState.Dodging,
            Wander = (int)EnnemyState.Wander,
            EMP = (int)EnnemyState.EMP,
            Dead = (int)EnnemyState.Dead,
            Crush = (int)EnnemyState.Crush,
            Hiding = (int)EnnemyState.Hiding,
            Evading = (int)EnnemyState.Evading
        }

        /// <summary>
        /// Names the later phases' states use for the same ids: pac-man (DODGING), the pong setup
        /// that opens phase 3 (PHASE3_IN), the pong ball (NAVIGATING), the rock-paper-scissors
        /// build (CRUSH) and duel (HIDING).
        /// </summary>
        public enum AgentState
        {
            DODGING = (int)States.Dodging,
            PHASE3_IN = (int)States.Stuck,
            NAVIGATING = (int)States.Wander,
            CRUSH = (int)States.Crush,
            HIDING = (int)States.Hiding,
            EMP = (int)States.EMP,
            DEAD = (int)States.Dead
        }

        public const int STATE_ROOM_INTRO = (int)States.RoomIntro;
        public const int STATE_INTRO_BOSS = (int)States.BossIntro;
        public const int STATE_INTRO = (int)States.Intro;
        public const int STATE_CHASING = (int)States.Chasing;
        public const int STATE_PREPARING = (int)States.Preparing;
        public const int STATE_WAITING = (int)States.Waiting;
        public const int STATE_THINK = (int)States.Think;
        public const int STATE_STUCK = (int)States.Stuck;
        /// <summary>
        /// Phase 2 (pac-man), entered when the maze chase of QuanticThink is over.
        /// </summary>
        public const int STATE_TETRO_INIT = (int)States.Dodging;
        /// <summary>
        /// Pong play, entered once QuanticStuck has set the walls up.
        /// </summary>
        public const int STATE_PLAYER = (int)States.Wander;

        public const float MAX_LIFE_PHASE1 = 300.0f;
        public const float MAX_LIFE_PHASE2 = 800.0f;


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
