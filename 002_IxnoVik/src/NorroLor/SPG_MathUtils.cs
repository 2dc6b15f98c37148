/*
 * Collects vector and angle helpers for gameplay: linear interpolation, random points on or inside
 * shapes, rotation about a point, turning toward a target, and simple containment tests. The
 * static methods keep no state. The instance methods, reached through the Instance singleton,
 * write their result into one shared _vector field and return it. Because Vector3 is a struct, the
 * caller gets a copy, but each call overwrites the field. A call that sets no components returns
 * whatever the previous call left there. All random values come from FlatRedBallServices.Random.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math;

namespace NorroLor
{
    class SPG_MathUtils
    {
        /// <summary>
        /// π/4 × 2/3 = π/6, about 0.5236 radians.
        /// </summary>
        public const float PiOver6 = MathHelper.PiOver4 * (2f / 3f);
        /// <summary>
        /// Scratch vector that every instance method writes into and returns by value.
        /// </summary>
        private Vector3 _vector;

        static SPG_MathUtils m_Instance = new SPG_MathUtils();

        public static SPG_MathUtils Instance
        {
            get { return m_Instance; }
            private set { m_Instance = value; }
        }

        public SPG_MathUtils()
        {
            _vector = new Vector3();
        }

        public static Vector3 GetRayPlaneIntersectionPoint(Ray ray, Plane plane)
        {
            float? intersectionParameter = ray.Intersects(plane);

            if (!intersectionParameter.HasValue)
            {
                // A miss returns Vector3.Zero, the same value a hit exactly at the origin would
                // give.
                return Vector3.Zero;
            }

            return ray.Position + ray.Direction * intersectionParameter.Value;
        }

        public static Vector2 Vec2Lerp(Vector2 p0, Vector2 p1, float amount)
        {
            // Only the upper end is clamped: 1.5 becomes 1 and yields p1, while a negative amount
            // still extrapolates past p0.
            if (amount >= 1.0f)
            {
                amount = 1.0f;
            }

            float x = MathHelper.Lerp(p0.X, p1.X, amount);
            float y = MathHelper.Lerp(p0.Y, p1.Y, amount);
            return new Vector2(x, y);
        }

        public static Vector3 Vec3Lerp(Vector3 p0, Vector3 p1, float amount)
        {
            if (amount >= 1.0f)
            {
                amount = 1.0f;
            }

            float x = MathHelper.Lerp(p0.X, p1.X, amount);
            float y = MathHelper.Lerp(p0.Y, p1.Y, amount);
            float z = MathHelper.Lerp(p0.Z, p1.Z, amount);
            return new Vector3(x, y, z);
        }

        public static Vector3 Vec3LerpWithoutZ(Vector3 p0, Vector3 p1, float amount)
        {
            if (amount >= 1.0f)
            {
                amount = 1.0f;
            }

            float x = MathHelper.Lerp(p0.X, p1.X, amount);
            float y = MathHelper.Lerp(p0.Y, p1.Y, amount);
            // Z is taken from p0 unchanged, so only X and Y move.
            return new Vector3(x, y, p0.Z);
        }

        public static float RandomNumberBetween(float min, float max)
        {
            // NextDouble is in [0, 1), so the result lies in [min, max). With min 2 and max 6, a
            // draw of 0.25 gives 3.
            return MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
        }

        public Vector3 RandomVec3(Vector3 min, Vector3 max)
        {
            _vector.X = min.X + (float)FlatRedBallServices.Random.NextDouble() * (max.X - min.X);
            _vector.Y = min.Y + (float)FlatRedBallServices.Random.NextDouble() * (max.Y - min.Y);
            _vector.Z = min.Z + (float)FlatRedBallServices.Random.NextDouble() * (max.Z - min.Z);

            return _vector;
        }

        public Vector3 RandomPointOnCircle(float radius, Vector3 axis)
        {
            double theta = FlatRedBallServices.Random.NextDouble() * MathHelper.Pi * 2.0; //angle

            // The axis picks the plane of the circle: UnitX gives YZ, UnitY gives XY with Z at
            // zero, and UnitZ gives XZ with Y at zero. The match is by exact equality, and any
            // other axis leaves _vector as it was.
            float cos = (float)Math.Cos(theta);
            float sin = (float)Math.Sin(theta);

            //Check x
            if (axis == Vector3.UnitX)
            {
                _vector.X = 0f;
                _vector.Y = cos * radius;
                _vector.Z = sin * radius;
            }
            //Check y
            else if (axis == Vector3.UnitY)
            {
                _vector.X = cos * radius;
                _vector.Y = sin * radius;
                _vector.Z = 0f;
            }
            //Check z
            else if (axis == Vector3.UnitZ)
            {
                _vector.X = cos * radius;
                _vector.Y = 0f;
                _vector.Z = sin * radius;
            }

            return _vector;
        }

        public Vector3 RandomPointOnCircle(float radius, Vector3 axis, float limited_angle)
        {
            //The angle is within a certain limit
            double theta = FlatRedBallServices.Random.NextDouble() * limited_angle;

            // theta lies in [0, limited_angle) radians from the first in-plane axis. With axis
            // UnitY and limited_angle π/2, points fall on the quarter arc where X and Y are
            // non-negative.
            float cos = (float)Math.Cos(theta);
            float sin = (float)Math.Sin(theta);

            //Check x
            if (axis == Vector3.UnitX)
            {
                _vector.X = 0f;
                _vector.Y = cos * radius;
                _vector.Z = sin * radius;
            }
            //Check y
            else if (axis == Vector3.UnitY)
            {
                _vector.X = cos * radius;
                _vector.Y = sin * radius;
                _vector.Z = 0f;
            }
            //Check z
            else if (axis == Vector3.UnitZ)
            {
                _vector.X = cos * radius;
                _vector.Y = 0f;
                _vector.Z = sin * radius;
            }

            return _vector;
        }

        public Vector3 RandomPointOnDisk()
        {
            double theta = FlatRedBallServices.Random.NextDouble() * MathHelper.Pi * 2.0;
            // The square root of a uniform draw spreads points evenly by area over the unit disk
            // in XY. Draws under 0.25, a quarter of them, give a radius below 0.5, which matches a
            // quarter of the disk's area.
            double squareRoot = Math.Sqrt(FlatRedBallServices.Random.NextDouble());

            _vector.X = (float)(squareRoot * Math.Cos(theta));
            _vector.Y = (float)(squareRoot * Math.Sin(theta));
            _vector.Z = 0.0f;

            return _vector;
        }

        public Vector3 RandomPointOnSphere(float radius)
        {
            double z = (2.0 * FlatRedBallServices.Random.NextDouble()) - 1.0; //range [-1, 1]
            double phi = MathHelper.TwoPi * FlatRedBallServices.Random.NextDouble(); //phi --> [0, 2pi]
            // A uniform z with a uniform phi covers the sphere's surface evenly. sqrt is the
            // radius of the ring at height z: z = 0.6 gives 0.8 before scaling.
            double sqrt = Math.Sqrt(1.0 - (z * z));

            _vector.X = ((float)(sqrt * Math.Cos(phi)) * radius);
            _vector.Y = ((float)(sqrt * Math.Sin(phi)) * radius);
            _vector.Z = (float)z * radius;

            return _vector;
        }

        public Vector3 RandomPointOnHalfSphere(float radius)
        {
            double z = FlatRedBallServices.Random.NextDouble() - 1.0; //range [-1, 0]
            double phi = MathHelper.TwoPi * FlatRedBallServices.Random.NextDouble(); //phi --> [0, 2pi]
            double sqrt = Math.Sqrt(1.0 - (z * z));

            // Z is never positive here, so every point lies on the half of the sphere toward
            // negative Z.
            _vector.X = ((float)(sqrt * Math.Cos(phi)) * radius);
            _vector.Y = ((float)(sqrt * Math.Sin(phi)) * radius);
            _vector.Z = (float)z * radius;

            return _vector;
        }

        public Vector3 RandomPointInSphere(int radius)
        {
            // This is rejection sampling. Random.Next excludes its upper bound, so each coordinate
            // is an integer in [-radius, radius - 1]. For radius 2, (1, 1, 1) is kept, while (-2,
            // -2, 0) is redrawn because 8 > 4. A negative radius makes Next throw.
            do
            {
                _vector.X = FlatRedBallServices.Random.Next(-radius, radius);
                _vector.Y = FlatRedBallServices.Random.Next(-radius, radius);
                _vector.Z = FlatRedBallServices.Random.Next(-radius, radius);
            } while (_vector.LengthSquared() > radius * radius);

            return _vector;
        }

        public Vector3 RandomPointInHalfSphere(int radius, Vector3 radius_min, Vector3 radius_max)
        {
            do
            {
                // Each bound is truncated to int and needs min ≤ max, or Next throws. If no
                // integer point in the box is within radius, the loop never ends.
                _vector.X = FlatRedBallServices.Random.Next((int)radius_min.X, (int)radius_max.X);
                _vector.Y = FlatRedBallServices.Random.Next((int)radius_min.Y, (int)radius_max.Y);
                _vector.Z = FlatRedBallServices.Random.Next((int)radius_min.Z, (int)radius_max.Z);
            } while (_vector.LengthSquared() > radius * radius);

            return _vector;
        }

        public Vector3 RandomPointInSphere(int radius, int exept)
        {
            // Also redraws points closer than exept, which leaves a shell. For radius 3 and exept
            // 2, (2, 0, 0) is kept and (1, 1, 0) is redrawn. An exept above radius never
            // terminates.
            do
            {
                _vector.X = FlatRedBallServices.Random.Next(-radius, radius);
                _vector.Y = FlatRedBallServices.Random.Next(-radius, radius);
                _vector.Z = FlatRedBallServices.Random.Next(-radius, radius);
            } while (_vector.LengthSquared() > radius * radius || _vector.LengthSquared() < exept * exept);

            return _vector;
        }

        public static Vector3 RandomPointOnTriangle(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            double r = FlatRedBallServices.Random.NextDouble();
            double s = FlatRedBallServices.Random.NextDouble();

            //If the point is outside the triangle, reflect it back into the triangle
            if (r + s > 1.0)
            {
                // Reflecting both values keeps the spread uniform. For example, r 0.7 and s 0.6
                // sum to 1.3 and become 0.3 and 0.4, which gives p0 a weight of 0.3.
                r = 1.0 - r;
                s = 1.0 - s;
            }

            return (1.0f - (float)r - (float)s) * p0 + (float)r * p1 + (float)s * p2;
        }

        public static Vector3 RotateAroundPoint(
            Vector3 point, Vector3 originPoint, Vector3 rotationAxis, float radiansToRotate)
        {
            // Moving to the origin first makes the rotation pivot on originPoint instead of the
            // world origin.
            Vector3 pointFromOrigin = point - originPoint;

            //Rotate point from origin point
            Vector3 rotatedPointFromorigin = Vector3.Transform(
                pointFromOrigin,
                Matrix.CreateFromAxisAngle(rotationAxis, radiansToRotate));

            //Transform back point to origin point
            rotatedPointFromorigin += originPoint;

            return rotatedPointFromorigin;
        }

        public static float TurnToFace(
            Vector3 position, Vector3 face_this, float current_angle, float turn_speed)
        {
            // Only X and Y are used, so the heading is an Atan2 angle in the XY plane, measured
            // from +X.
            float x = face_this.X - position.X;
            float y = face_this.Y - position.Y;

            float desired_angle = (float)Math.Atan2(y, x);
            // Wrapping picks the shorter way round. With current 3.0 and desired -3.0, the
            // difference of -6.0 wraps to about 0.283, so the turn passes through π.
            float difference = WrapAngle(desired_angle - current_angle);

            // The step is capped at turn_speed per call; with turn_speed 0.1 the example returns
            // 3.1.
            difference = MathHelper.Clamp(difference, -turn_speed, turn_speed);

            return WrapAngle(current_angle + difference);
        }

        public static bool TurnToFace(
            Vector3 position, Vector3 face_this, ref float current_angle, float turn_speed)
        {
            float x = face_this.X - position.X;
            float y = face_this.Y - position.Y;

            float desired_angle = (float)Math.Atan2(y, x);
            float difference = WrapAngle(desired_angle - current_angle);

            difference = MathHelper.Clamp(difference, -turn_speed, turn_speed);

            current_angle = WrapAngle(current_angle + difference);

            // Returns true only when the wrapped difference is exactly 0f. The call that closes a
            // gap smaller than turn_speed still returns false.
            return difference == 0f;
        }

        public static bool IsInRectangle(Vector2 position, Vector2 center, float width, float height)
        {
            // Strict comparisons leave the edges out. With center X 0 and width 4, X 2 is outside
            // and 1.99 is inside.
            return
                position.X > center.X - (width * 0.5f) &&
                position.X < center.X + (width * 0.5f) &&

                position.Y > center.Y - (height * 0.5f) &&
                position.Y < center.Y + (height * 0.5f);
        }

        public static bool IsInRectangle(Vector3 position, Vector3 center, float width, float height)
        {
            return
                position.X > center.X - (width * 0.5f) &&
                position.X < center.X + (width * 0.5f) &&

                position.Y > center.Y - (height * 0.5f) &&
                position.Y < center.Y + (height * 0.5f);
        }

        public static bool IsInCircle(Vector2 position, Vector2 center, float radius)
        {
            // Squared distances avoid a square root, and points exactly on the circle count as
            // inside.
            return Vector2.DistanceSquared(position, center) <= radius * radius;
        }

        public static bool IsInCircle(Vector3 position, Vector3 center, float radius)
        {
            // Z is dropped, so this tests a cylinder along Z rather than a sphere.
            Vector2 v0 = new Vector2(position.X, position.Y);
            Vector2 v1 = new Vector2(center.X, center.Y);

            return Vector2.DistanceSquared(v0, v1) <= radius * radius;
        }

        public static float WrapAngle(float radians)
        {
            // 2π is added or subtracted until the angle is within [-π, π], so 7.0 becomes about
            // 0.717.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }

            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }

            return radians;
        }

        public static double VecNorm(Vector3 v)
        {
            return Math.Sqrt(v.X * v.X + v.Y * v.Y);
        }

        public static double AngleBetweenVector(Vector3 a, Vector3 b)
        {
            //a.B = ||a||.||b||.Cos(theta)
            float ab = Vector3.Dot(a, b);
            float l = a.Length() * b.Length();

            // A zero-length vector makes l zero, so cos_theta and the result become NaN.
            float cos_theta = ab / l;

            // Acos gives radians in [0, π]; (1, 0, 0) and (0, 1, 0) give π/2.
            return Math.Acos(cos_theta);
        }
    }
}
