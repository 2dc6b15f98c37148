// Stand-in for the FlatRedBall engine: Circle, a collision circle in the XY plane.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Geometry
{
    public class Circle : PositionedObject
    {
        public float Radius = 1;

        /// <summary>Units per second the radius grows by while the circle is managed.</summary>
        public float RadiusVelocity;

        /// <summary>Kept for the game; shapes are not drawn.</summary>
        public bool Visible { get; set; }

        public Color Color { get; set; } = Color.White;

        public override void TimedActivity(float secondDifference)
        {
            base.TimedActivity(secondDifference);
            Radius += RadiusVelocity * secondDifference;
        }

        public Circle Clone()
        {
            return (Circle)ClonePositionedObject();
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
