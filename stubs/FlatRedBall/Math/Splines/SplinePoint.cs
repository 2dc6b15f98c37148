// Stand-in for the FlatRedBall engine: SplinePoint, a point a spline passes through at a time.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Splines
{
    public class SplinePoint
    {
        public Vector3 Position;

        /// <summary>Velocity at this point (set by Spline.CalculateVelocities).</summary>
        public Vector3 Velocity;

        /// <summary>Constant acceleration from this point to the next (set by Spline.CalculateAccelerations).</summary>
        public Vector3 Acceleration;

        /// <summary>Seconds from the start of the spline at which it passes this point.</summary>
        public double Time;

        public SplinePoint()
        {
        }

        public SplinePoint(Vector3 position, double time)
        {
            Position = position;
            Time = time;
        }
    }
}
