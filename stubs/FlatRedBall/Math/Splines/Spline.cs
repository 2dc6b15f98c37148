// Stand-in for the FlatRedBall engine: Spline, a timed path through SplinePoints. Between two
// points the position follows p + v*t + a*t*t/2 from the first point, with the velocities from
// CalculateVelocities and the accelerations from CalculateAccelerations, so the path passes every
// point at its time.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Splines
{
    public class Spline : List<SplinePoint>
    {
        public string Name { get; set; }

        /// <summary>Time of the last point (0 when empty).</summary>
        public double Duration
        {
            get { return Count == 0 ? 0 : this[Count - 1].Time; }
        }

        /// <summary>
        /// Velocity at each point: the average speed between its neighbours (between the point
        /// and its only neighbour at the ends).
        /// </summary>
        public void CalculateVelocities()
        {
            for (int i = 0; i < Count; i++)
            {
                SplinePoint before = this[i == 0 ? 0 : i - 1];
                SplinePoint after = this[i == Count - 1 ? i : i + 1];
                double duration = after.Time - before.Time;
                this[i].Velocity = duration > 0
                    ? (after.Position - before.Position) / (float)duration
                    : Vector3.Zero;
            }
        }

        /// <summary>
        /// Acceleration from each point to the next, chosen so that leaving the point with its
        /// velocity reaches the next point exactly at the next point's time.
        /// </summary>
        public void CalculateAccelerations()
        {
            for (int i = 0; i < Count; i++)
            {
                SplinePoint point = this[i];
                if (i == Count - 1)
                {
                    point.Acceleration = Vector3.Zero;
                    continue;
                }
                SplinePoint next = this[i + 1];
                float duration = (float)(next.Time - point.Time);
                point.Acceleration = duration > 0
                    ? 2 * (next.Position - point.Position - point.Velocity * duration) / (duration * duration)
                    : Vector3.Zero;
            }
        }

        /// <summary>
        /// Position at the given time. Before the first point it is the first point, after the
        /// last point the last one.
        /// </summary>
        public Vector3 GetPositionAtTime(double time)
        {
            if (Count == 0)
            {
                return Vector3.Zero;
            }
            if (time <= this[0].Time)
            {
                return this[0].Position;
            }
            if (time >= this[Count - 1].Time)
            {
                return this[Count - 1].Position;
            }

            int index = GetIndexBefore(time);
            SplinePoint point = this[index];
            float elapsed = (float)(time - point.Time);
            return point.Position + point.Velocity * elapsed + point.Acceleration * (elapsed * elapsed / 2);
        }

        /// <summary>The last point whose time is at or before the given time, or null.</summary>
        public SplinePoint GetSplinePointBefore(double time)
        {
            int index = GetIndexBefore(time);
            return index < 0 ? null : this[index];
        }

        /// <summary>The first point whose time is after the given time, or null.</summary>
        public SplinePoint GetSplinePointAfter(double time)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Time > time)
                {
                    return this[i];
                }
            }
            return null;
        }

        int GetIndexBefore(double time)
        {
            int found = -1;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Time <= time)
                {
                    found = i;
                }
                else
                {
                    break;
                }
            }
            return found;
        }
    }
}
