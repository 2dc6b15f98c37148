// Stand-in for the FlatRedBall engine: AxisAlignedRectangle, a collision rectangle whose sides
// stay parallel to the X and Y axes. ScaleX and ScaleY are half the width and half the height.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Geometry
{
    public class AxisAlignedRectangle : PositionedObject
    {
        Vector2[] mCorners = new Vector2[4];

        public AxisAlignedRectangle()
            : this(1, 1)
        {
        }

        public AxisAlignedRectangle(float scaleX, float scaleY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        /// <summary>Half the width.</summary>
        public float ScaleX { get; set; }

        /// <summary>Half the height.</summary>
        public float ScaleY { get; set; }

        /// <summary>Kept for the game; shapes are not drawn.</summary>
        public bool Visible { get; set; }

        public Color Color { get; set; } = Color.White;

        /// <summary>True when the point's X and Y lie inside the rectangle (Z is ignored).</summary>
        public bool IsPointInside(ref Vector3 point)
        {
            return point.X > X - ScaleX && point.X < X + ScaleX &&
                   point.Y > Y - ScaleY && point.Y < Y + ScaleY;
        }

        public AxisAlignedRectangle Clone()
        {
            AxisAlignedRectangle clone = (AxisAlignedRectangle)ClonePositionedObject();
            clone.mCorners = new Vector2[4];
            return clone;
        }

        /// <summary>The four corners in world space, counter-clockwise.</summary>
        internal Vector2[] GetCorners()
        {
            mCorners[0] = new Vector2(X - ScaleX, Y - ScaleY);
            mCorners[1] = new Vector2(X + ScaleX, Y - ScaleY);
            mCorners[2] = new Vector2(X + ScaleX, Y + ScaleY);
            mCorners[3] = new Vector2(X - ScaleX, Y + ScaleY);
            return mCorners;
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
