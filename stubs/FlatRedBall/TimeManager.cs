// Stand-in for the FlatRedBall engine: TimeManager, the engine clock. FlatRedBallServices.Update
// advances it once per frame by the frame's elapsed time scaled by TimeFactor.
using Microsoft.Xna.Framework;

namespace FlatRedBall
{
    public static class TimeManager
    {
        /// <summary>Engine time in seconds: the sum of all SecondDifference values so far.</summary>
        public static double CurrentTime;

        static float mSecondDifference;

        /// <summary>Scale of engine time against real time (1 = real time, 0.5 = half speed).</summary>
        public static double TimeFactor { get; set; } = 1;

        /// <summary>Engine seconds passed in the last frame (real seconds times TimeFactor).</summary>
        public static float SecondDifference
        {
            get { return mSecondDifference; }
        }

        /// <summary>Engine seconds passed since absoluteTime (a CurrentTime value).</summary>
        public static double SecondsSince(double absoluteTime)
        {
            return CurrentTime - absoluteTime;
        }

        /// <summary>Advances the clock by the frame's elapsed time.</summary>
        public static void Update(GameTime gameTime)
        {
            mSecondDifference = (float)(gameTime.ElapsedGameTime.TotalSeconds * TimeFactor);
            CurrentTime += mSecondDifference;
        }
    }
}
