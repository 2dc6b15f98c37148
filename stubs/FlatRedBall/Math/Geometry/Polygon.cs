// Stand-in for the FlatRedBall engine: Polygon, a collision outline in the XY plane. Its Points
// are in the polygon's own space (turned by its rotation and moved to its Position); a closed
// outline repeats the first point at the end.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Geometry
{
    public class Polygon : PositionedObject
    {
        static readonly System.Random sRandom = new System.Random();

        Point[] mPoints = new Point[0];

        // The distinct vertices (closing repeat removed), in the polygon's own space.
        Vector2[] mLocalVertices = new Vector2[0];
        Vector2[] mWorldVertices = new Vector2[0];
        bool mIsConvex;
        float mBoundingRadius;

        // What the world vertices were last computed from.
        bool mWorldVerticesValid;
        Vector3 mLastPosition;
        float mLastRotationX, mLastRotationY, mLastRotationZ;

        /// <summary>Kept for the game; shapes are not drawn.</summary>
        public bool Visible { get; set; }

        public Color Color { get; set; } = Color.White;

        /// <summary>
        /// The outline. Setting it copies the points, so a caller may change its array and set
        /// it again.
        /// </summary>
        public IList<Point> Points
        {
            get { return mPoints; }
            set
            {
                mPoints = new Point[value == null ? 0 : value.Count];
                if (value != null)
                {
                    value.CopyTo(mPoints, 0);
                }
                PointsChanged();
            }
        }

        /// <summary>Distance from the polygon's origin to its farthest point.</summary>
        public float BoundingRadius { get { return mBoundingRadius; } }

        internal bool IsConvex { get { return mIsConvex; } }

        /// <summary>
        /// A rectangle centred on the origin, scaleX to each side horizontally and scaleY to
        /// each side vertically, closed by repeating the first point.
        /// </summary>
        public static Polygon CreateRectangle(float scaleX, float scaleY)
        {
            Polygon polygon = new Polygon();
            polygon.Points = new Point[]
            {
                new Point(-scaleX, scaleY),
                new Point(scaleX, scaleY),
                new Point(scaleX, -scaleY),
                new Point(-scaleX, -scaleY),
                new Point(-scaleX, scaleY)
            };
            return polygon;
        }

        /// <summary>Multiplies every point by amountToScaleBy (about the polygon's origin).</summary>
        public void ScaleBy(double amountToScaleBy)
        {
            for (int i = 0; i < mPoints.Length; i++)
            {
                mPoints[i].X *= amountToScaleBy;
                mPoints[i].Y *= amountToScaleBy;
            }
            PointsChanged();
        }

        /// <summary>Recomputes BoundingRadius from the current points.</summary>
        public void OptimizeRadius()
        {
            float radius = 0;
            for (int i = 0; i < mLocalVertices.Length; i++)
            {
                radius = System.Math.Max(radius, mLocalVertices[i].Length());
            }
            mBoundingRadius = radius;
        }

        /// <summary>True when the point's X and Y lie inside the outline (Z is ignored).</summary>
        public bool IsPointInside(ref Vector3 point)
        {
            Vector2[] vertices = GetWorldVertices();
            return vertices.Length >= 3 && ShapeCollision.IsInside(vertices, new Vector2(point.X, point.Y));
        }

        /// <summary>
        /// A random point inside the outline, at the polygon's Z. Points are drawn in the
        /// bounding box until one falls inside.
        /// </summary>
        public Vector3 GetRandomPositionInThis()
        {
            Vector2[] vertices = GetWorldVertices();
            if (vertices.Length < 3)
            {
                return Position;
            }

            Vector2 min = vertices[0];
            Vector2 max = vertices[0];
            for (int i = 1; i < vertices.Length; i++)
            {
                min = Vector2.Min(min, vertices[i]);
                max = Vector2.Max(max, vertices[i]);
            }

            for (int attempt = 0; attempt < 1000; attempt++)
            {
                Vector2 candidate = new Vector2(
                    min.X + (float)sRandom.NextDouble() * (max.X - min.X),
                    min.Y + (float)sRandom.NextDouble() * (max.Y - min.Y));
                if (ShapeCollision.IsInside(vertices, candidate))
                {
                    return new Vector3(candidate, Z);
                }
            }

            // A degenerate outline (no area): its first vertex.
            return new Vector3(vertices[0], Z);
        }

        public Polygon Clone()
        {
            Polygon clone = (Polygon)ClonePositionedObject();
            clone.mPoints = (Point[])mPoints.Clone();
            clone.PointsChanged();
            return clone;
        }

        /// <summary>The distinct vertices in world space (Position plus the rotated points).</summary>
        internal Vector2[] GetWorldVertices()
        {
            if (!mWorldVerticesValid || mLastPosition != Position ||
                mLastRotationX != mRotationX || mLastRotationY != mRotationY || mLastRotationZ != mRotationZ)
            {
                Matrix rotation = RotationMatrix;
                for (int i = 0; i < mLocalVertices.Length; i++)
                {
                    Vector3 turned = Vector3.Transform(new Vector3(mLocalVertices[i], 0), rotation);
                    mWorldVertices[i] = new Vector2(Position.X + turned.X, Position.Y + turned.Y);
                }
                mLastPosition = Position;
                mLastRotationX = mRotationX;
                mLastRotationY = mRotationY;
                mLastRotationZ = mRotationZ;
                mWorldVerticesValid = true;
            }
            return mWorldVertices;
        }

        void PointsChanged()
        {
            int count = mPoints.Length;
            if (count > 1 && mPoints[count - 1].X == mPoints[0].X && mPoints[count - 1].Y == mPoints[0].Y)
            {
                count--;
            }
            mLocalVertices = new Vector2[count];
            for (int i = 0; i < count; i++)
            {
                mLocalVertices[i] = new Vector2((float)mPoints[i].X, (float)mPoints[i].Y);
            }
            mWorldVertices = new Vector2[count];
            mWorldVerticesValid = false;
            mIsConvex = ComputeConvex(mLocalVertices);
            OptimizeRadius();
        }

        static bool ComputeConvex(Vector2[] vertices)
        {
            int count = vertices.Length;
            if (count < 3)
            {
                return false;
            }
            int sign = 0;
            for (int i = 0; i < count; i++)
            {
                Vector2 edge1 = vertices[(i + 1) % count] - vertices[i];
                Vector2 edge2 = vertices[(i + 2) % count] - vertices[(i + 1) % count];
                float cross = edge1.X * edge2.Y - edge1.Y * edge2.X;
                if (cross != 0)
                {
                    int current = cross > 0 ? 1 : -1;
                    if (sign == 0)
                    {
                        sign = current;
                    }
                    else if (sign != current)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #region Collision

        public bool CollideAgainst(Circle circle)
        {
            return ShapeCollision.Collide(this, circle);
        }

        public bool CollideAgainst(Polygon polygon)
        {
            return ShapeCollision.Collide(this, polygon);
        }

        public bool CollideAgainst(AxisAlignedRectangle axisAlignedRectangle)
        {
            return ShapeCollision.Collide(this, axisAlignedRectangle);
        }

        public bool CollideAgainst(ShapeCollection shapeCollection)
        {
            return shapeCollection.CollideShape(this);
        }

        /// <summary>
        /// Moves the shapes apart when they overlap (see the masses rule in ShapeCollection's
        /// summary) and returns whether they overlapped.
        /// </summary>
        public bool CollideAgainstMove(Circle circle, float thisMass, float otherMass)
        {
            return ShapeCollision.CollideMove(this, circle, thisMass, otherMass);
        }

        public bool CollideAgainstMove(Polygon polygon, float thisMass, float otherMass)
        {
            return ShapeCollision.CollideMove(this, polygon, thisMass, otherMass);
        }

        public bool CollideAgainstMove(AxisAlignedRectangle axisAlignedRectangle, float thisMass, float otherMass)
        {
            return ShapeCollision.CollideMove(this, axisAlignedRectangle, thisMass, otherMass);
        }

        public bool CollideAgainstMove(ShapeCollection shapeCollection, float thisMass, float otherMass)
        {
            return shapeCollection.CollideShapeMove(this, thisMass, otherMass);
        }

        /// <summary>
        /// As CollideAgainstMove, and the velocities are changed as in a collision with the given
        /// elasticity.
        /// </summary>
        public bool CollideAgainstBounce(Circle circle, float thisMass, float otherMass, float elasticity)
        {
            return ShapeCollision.CollideBounce(this, circle, thisMass, otherMass, elasticity);
        }

        public bool CollideAgainstBounce(Polygon polygon, float thisMass, float otherMass, float elasticity)
        {
            return ShapeCollision.CollideBounce(this, polygon, thisMass, otherMass, elasticity);
        }

        public bool CollideAgainstBounce(AxisAlignedRectangle axisAlignedRectangle, float thisMass, float otherMass, float elasticity)
        {
            return ShapeCollision.CollideBounce(this, axisAlignedRectangle, thisMass, otherMass, elasticity);
        }

        public bool CollideAgainstBounce(ShapeCollection shapeCollection, float thisMass, float otherMass, float elasticity)
        {
            return shapeCollection.CollideShapeBounce(this, thisMass, otherMass, elasticity);
        }

        #endregion
    }
}
