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
