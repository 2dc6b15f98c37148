/*
 * Runs the Fred boss as a finite state machine and keeps the rectangular patrol path its states
 * share. Init fills the state table, starts in the room intro state and sets up the four corner
 * path and direction flags. States then use ChangeDesination to step PathIndex to the next corner
 * in the current direction, and ChooseLaserOrientation to get the corner just behind it.
 */
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
    public class FredBossAgent : FiniteStateMachine
    {
        public FredBossAI AI;

        public Vector3 PathTarget;

        /// <summary>
        /// Four corner points of the patrol rectangle, indexed by PathIndex; null until Init runs.
        /// </summary>
        public Vector3[] Path;
        public int PathIndex;

        public bool FirstTime;

        /// <summary>
        /// Direction of travel read by ChangeDesination and ChooseLaserOrientation: false walks
        /// corners 0,1,2,3,0 and true walks 0,3,2,1,0.
        /// </summary>
        public bool Clockwise;

        public bool GoToCenter;

        public FredBossAgent(FredBossAI current_AI)
        {
            AI = current_AI;
        }

        /// <summary>
        /// Must run before any path method, since Path is only allocated here; each state is stored
        /// at the slot given by its Agents value.
        /// </summary>
        public void Init()
        {
            StatesArray[(int)Agents.FredQuanticRoomIntro]    = new FredQuanticRoomIntro(this);
            StatesArray[(int)Agents.FredQuanticBossIntro]    = new FredQuanticBossIntro(this);
            StatesArray[(int)Agents.FredQuanticIntro]        = new FredQuanticIntro(this);
            StatesArray[(int)Agents.FredQuanticWait]         = new FredQuanticWait(this);
            StatesArray[(int)Agents.FredQuanticChasing]      = new FredQuanticChasing(this);
            StatesArray[(int)Agents.FredQuanticLaser]        = new FredQuanticLaser(this);
            StatesArray[(int)Agents.FredQuanticNervous]      = new FredQuanticNervous(this);
            StatesArray[(int)Agents.FredQuanticAiming]       = new FredQuanticAiming(this);
            StatesArray[(int)Agents.FredQuanticPreparing]    = new FredQuanticPreparing(this);
            StatesArray[(int)Agents.FredQuanticReach]        = new FredQuanticReach(this);
            StatesArray[(int)Agents.FredQuanticDead]         = new FredQuanticDead(this);
            StatesArray[(int)Agents.FredQuanticTeleport]     = new FredQuanticTeleport(this);
            StatesArray[(int)Agents.FredQuanticBounce]       = new FredQuanticBounce(this);

            // The machine starts in the room intro state.
            FirstInit((int)Agents.FredQuanticRoomIntro, 0.0f);


            FirstTime = true;

            PathTarget = Vector3.Zero;

            PathIndex = 0;

            // Corners sit at x of plus or minus 25 and y of plus or minus 11.5, all at z 1: index
            // 0 is (+,+), 1 is (-,+), 2 is (-,-), 3 is (+,-).
            Path = new Vector3[4];
            Path[0] = new Vector3(25.0f, 11.5f, 1.0f);
            Path[1] = new Vector3(-25.0f, 11.5f, 1.0f);
            Path[2] = new Vector3(-25.0f, -11.5f, 1.0f);
            Path[3] = new Vector3(25.0f, -11.5f, 1.0f);

            Clockwise = false;

            GoToCenter = true;
        }

        /// <summary>
        /// Returns the corner that comes before PathIndex in the current direction, the one the
        /// boss just left; for example PathIndex 2 gives Path[1] when Clockwise is false and
        /// Path[3] when true.
        /// </summary>
        public Vector3 ChooseLaserOrientation()
        {
            if (PathIndex == 0)
            {
                if (!Clockwise)
                {
                    return Path[3];
                }
                else
                {
                    return Path[1];
                }
            }
            else if (PathIndex == 1)
            {
                if (!Clockwise)
                {
                    return Path[0];
                }
                else
                {
                    return Path[2];
                }
            }
            else if (PathIndex == 2)
            {
                if (!Clockwise)
                {
                    return Path[1];
                }
                else
                {
                    return Path[3];
                }
            }
            else if (PathIndex == 3)
            {
                if (!Clockwise)
                {
                    return Path[2];
                }
                else
                {
                    return Path[0];
                }
            }

            // Reached only when PathIndex is outside 0 to 3.
            return Path[0];
            
        }

        /// <summary>
        /// Moves PathIndex one corner forward in the current direction, so with Clockwise false
        /// index 3 wraps to 0; an index outside 0 to 3 is left unchanged.
        /// </summary>
        public void ChangeDesination()
        {
            if (PathIndex == 0)
            {
                PathIndex = Clockwise ? 3 : 1;
            }
            else if (PathIndex == 1)
            {
                PathIndex = Clockwise ? 0 : 2;
            }
            else if (PathIndex == 2)
            {
                PathIndex = Clockwise ? 1 : 3;
            }
            else if (PathIndex == 3)
            {
                PathIndex = Clockwise ? 2 : 0;
            }

        }


    }
}
