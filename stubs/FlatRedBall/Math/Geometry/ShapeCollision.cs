// Stand-in for the FlatRedBall engine: the 2D geometry behind CollideAgainst, CollideAgainstMove
// and CollideAgainstBounce of Circle, Polygon, AxisAlignedRectangle and ShapeCollection.
// Shapes are tested in the XY plane; Z is ignored.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Geometry
{
    /// <summary>
    /// Decides whether two shapes overlap by first finding a separation vector for the first shape.
    /// A circle on either side goes to the circle tests, with the vector negated when the circle is
    /// second. Two rectangles use the axis-overlap test. Every other pair is turned into world
    /// vertex loops, rejected early by bounding circles, and then tested by separating axes when
    /// both loops are convex, or otherwise by point-in-loop and edge-crossing tests. The move and
    /// bounce entry points reuse that vector: it is split between the shapes by their mass shares
    /// and applied to the top parent of each, shifting every object in its attachment tree, and
    /// nothing moves when both shapes share one top parent. Bouncing then changes only the top
    /// parents' velocities, along the normalized vector and only while they still approach each
    /// other; the class keeps no state of its own, so each call works from the shapes' current
    /// positions.
    /// </summary>
    internal static class ShapeCollision
    {
        #region Public entry points (used by the shape classes)

        /// <summary>True when the two shapes overlap.</summary>
        public static bool Collide(PositionedObject a, PositionedObject b)
        {
            Vector2 push;
            return GetSeparation(a, b, out push);
        }

        /// <summary>
        /// When the shapes overlap, moves them apart and returns true. The share each one moves
        /// is set by the masses: a moves otherMass / (thisMass + otherMass) of the way, b the
        /// rest, so a mass of 0 against a positive one moves only the 0-mass shape. A shape
        /// attached to a parent moves its whole attachment tree (its top parent and all the
        /// objects attached below it).
        /// </summary>
        public static bool CollideMove(PositionedObject a, PositionedObject b, float thisMass, float otherMass)
        {
            Vector2 push;
            if (!GetSeparation(a, b, out push))
            {
                return false;
            }

            float aShare, bShare;
            GetShares(thisMass, otherMass, out aShare, out bShare);
            Separate(a, b, push, aShare, bShare);
            return true;
        }

        /// <summary>
        /// As CollideMove, then the velocities of the moved objects (the top parents) are
        /// changed along the contact normal as in a collision of the two masses with the given
        /// elasticity (1 keeps the speed, 0 stops the approach).
        /// </summary>
        public static bool CollideBounce(PositionedObject a, PositionedObject b, float thisMass, float otherMass, float elasticity)
        {
            Vector2 push;
            if (!GetSeparation(a, b, out push))
            {
                return false;
            }

            float aShare, bShare;
            GetShares(thisMass, otherMass, out aShare, out bShare);
            Separate(a, b, push, aShare, bShare);

            PositionedObject topA = GetTopParent(a);
            PositionedObject topB = GetTopParent(b);
            if (topA == topB || push == Vector2.Zero)
            {
                return true;
            }

            Vector2 normal = Vector2.Normalize(push);
            Vector3 normal3 = new Vector3(normal, 0);
            float approach = Vector3.Dot(topA.Velocity - topB.Velocity, normal3);
            if (approach < 0)
            {
                float impulse = -(1 + elasticity) * approach;
                topA.Velocity += normal3 * (impulse * aShare);
                topB.Velocity -= normal3 * (impulse * bShare);
            }
            return true;
        }

        #endregion

        #region Moving

        static void GetShares(float thisMass, float otherMass, out float aShare, out float bShare)
        {
            float total = thisMass + otherMass;
            if (total == 0)
            {
                aShare = 0.5f;
                bShare = 0.5f;
            }
            else
            {
                aShare = otherMass / total;
                bShare = thisMass / total;
            }
        }

        static void Separate(PositionedObject a, PositionedObject b, Vector2 push, float aShare, float bShare)
        {
            PositionedObject topA = GetTopParent(a);
            PositionedObject topB = GetTopParent(b);
            if (topA == topB)
            {
                return;
            }
            if (aShare != 0)
            {
                ShiftTree(topA, new Vector3(push * aShare, 0));
            }
            if (bShare != 0)
            {
                ShiftTree(topB, new Vector3(-push * bShare, 0));
            }
        }

        static PositionedObject GetTopParent(PositionedObject obj)
        {
            while (obj.Parent != null)
            {
                obj = obj.Parent;
            }
            return obj;
        }

        static void ShiftTree(PositionedObject obj, Vector3 shift)
        {
            obj.Position += shift;
            IList<PositionedObject> children = obj.Children;
            for (int i = 0; i < children.Count; i++)
            {
                ShiftTree(children[i], shift);
            }
        }

        #endregion

        #region Separation

        /// <summary>
        /// True when a and b overlap; push is then the smallest XY move of a that separates
        /// them (moving b by -push does the same).
        /// </summary>
        static bool GetSeparation(PositionedObject a, PositionedObject b, out Vector2 push)
        {
            Circle circleA = a as Circle;
            if (circleA != null)
            {
                return CircleAgainst(circleA, b, out push);
            }

            Circle circleB = b as Circle;
            if (circleB != null)
            {
                bool result = CircleAgainst(circleB, a, out push);
                push = -push;
                return result;
            }

            AxisAlignedRectangle rectangleA = a as AxisAlignedRectangle;
            AxisAlignedRectangle rectangleB = b as AxisAlignedRectangle;
            if (rectangleA != null && rectangleB != null)
            {
                return RectangleRectangle(rectangleA, rectangleB, out push);
            }

            Vector2[] verticesA;
            bool convexA;
            GetVertices(a, out verticesA, out convexA);
            Vector2[] verticesB;
            bool convexB;
            GetVertices(b, out verticesB, out convexB);

            // Quick rejection by bounding circles.
            float radiusA = GetBoundingRadius(a);
            float radiusB = GetBoundingRadius(b);
            float reach = radiusA + radiusB;
            if (Vector2.DistanceSquared(new Vector2(a.X, a.Y), new Vector2(b.X, b.Y)) > reach * reach)
            {
                push = Vector2.Zero;
                return false;
            }

            return PolygonPolygon(verticesA, convexA, verticesB, convexB, out push);
        }

        static void GetVertices(PositionedObject shape, out Vector2[] vertices, out bool convex)
        {
            Polygon polygon = shape as Polygon;
            if (polygon != null)
            {
                vertices = polygon.GetWorldVertices();
                convex = polygon.IsConvex;
                return;
            }
            vertices = ((AxisAlignedRectangle)shape).GetCorners();
            convex = true;
        }

        static float GetBoundingRadius(PositionedObject shape)
        {
            Polygon polygon = shape as Polygon;
            if (polygon != null)
            {
                return polygon.BoundingRadius;
            }
            AxisAlignedRectangle rectangle = (AxisAlignedRectangle)shape;
            return (float)System.Math.Sqrt(rectangle.ScaleX * rectangle.ScaleX + rectangle.ScaleY * rectangle.ScaleY);
        }

        static bool CircleAgainst(Circle circle, PositionedObject other, out Vector2 push)
        {
            Vector2 center = new Vector2(circle.X, circle.Y);
            float radius = circle.Radius;

            Circle otherCircle = other as Circle;
            if (otherCircle != null)
            {
                return CircleCircle(center, radius, new Vector2(otherCircle.X, otherCircle.Y), otherCircle.Radius, out push);
            }

            AxisAlignedRectangle rectangle = other as AxisAlignedRectangle;
            if (rectangle != null)
            {
                return CircleRectangle(center, radius, rectangle, out push);
            }

            Polygon polygon = (Polygon)other;
            float reach = radius + polygon.BoundingRadius;
            if (Vector2.DistanceSquared(center, new Vector2(polygon.X, polygon.Y)) > reach * reach)
            {
                push = Vector2.Zero;
                return false;
            }
            return CirclePolygon(center, radius, polygon.GetWorldVertices(), out push);
        }

        static bool CircleCircle(Vector2 centerA, float radiusA, Vector2 centerB, float radiusB, out Vector2 push)
        {
            Vector2 between = centerA - centerB;
            float distance = between.Length();
            float reach = radiusA + radiusB;
            if (distance >= reach)
            {
                push = Vector2.Zero;
                return false;
            }
            if (distance == 0)
            {
                push = new Vector2(reach, 0);
            }
            else
            {
                push = between * ((reach - distance) / distance);
            }
            return true;
        }

        static bool CircleRectangle(Vector2 center, float radius, AxisAlignedRectangle rectangle, out Vector2 push)
        {
            float left = rectangle.X - rectangle.ScaleX;
            float right = rectangle.X + rectangle.ScaleX;
            float bottom = rectangle.Y - rectangle.ScaleY;
            float top = rectangle.Y + rectangle.ScaleY;

            bool inside = center.X > left && center.X < right && center.Y > bottom && center.Y < top;
            if (inside)
            {
                // Out through the nearest side, plus the radius.
                float toLeft = center.X - left;
                float toRight = right - center.X;
                float toBottom = center.Y - bottom;
                float toTop = top - center.Y;
                float smallest = System.Math.Min(System.Math.Min(toLeft, toRight), System.Math.Min(toBottom, toTop));
                if (smallest == toLeft) push = new Vector2(-(toLeft + radius), 0);
                else if (smallest == toRight) push = new Vector2(toRight + radius, 0);
                else if (smallest == toBottom) push = new Vector2(0, -(toBottom + radius));
                else push = new Vector2(0, toTop + radius);
                return true;
            }

            Vector2 closest = new Vector2(
                MathHelper.Clamp(center.X, left, right),
                MathHelper.Clamp(center.Y, bottom, top));
            Vector2 away = center - closest;
            float distance = away.Length();
            if (distance >= radius)
            {
                push = Vector2.Zero;
                return false;
            }
            push = distance == 0 ? new Vector2(radius, 0) : away * ((radius - distance) / distance);
            return true;
        }

        static bool CirclePolygon(Vector2 center, float radius, Vector2[] vertices, out Vector2 push)
        {
            if (vertices.Length == 0)
            {
                push = Vector2.Zero;
                return false;
            }

            Vector2 closest = ClosestPointOnEdges(vertices, center);
            Vector2 between = closest - center;
            float distance = between.Length();

            if (vertices.Length >= 3 && IsInside(vertices, center))
            {
                // The centre is inside: out through the nearest edge, plus the radius.
                if (distance == 0)
                {
                    Vector2 outward = EdgeOutwardNormalAt(vertices, closest);
                    push = outward * radius;
                }
                else
                {
                    push = between * ((distance + radius) / distance);
                }
                return true;
            }

            if (distance >= radius)
            {
                push = Vector2.Zero;
                return false;
            }
            if (distance == 0)
            {
                push = EdgeOutwardNormalAt(vertices, closest) * radius;
            }
            else
            {
                push = -between * ((radius - distance) / distance);
            }
            return true;
        }

        static bool RectangleRectangle(AxisAlignedRectangle a, AxisAlignedRectangle b, out Vector2 push)
        {
            float overlapX = (a.ScaleX + b.ScaleX) - System.Math.Abs(a.X - b.X);
            float overlapY = (a.ScaleY + b.ScaleY) - System.Math.Abs(a.Y - b.Y);
            if (overlapX <= 0 || overlapY <= 0)
            {
                push = Vector2.Zero;
                return false;
            }
            if (overlapX < overlapY)
            {
                push = new Vector2(a.X >= b.X ? overlapX : -overlapX, 0);
            }
            else
            {
                push = new Vector2(0, a.Y >= b.Y ? overlapY : -overlapY);
            }
            return true;
        }

        static bool PolygonPolygon(Vector2[] a, bool convexA, Vector2[] b, bool convexB, out Vector2 push)
        {
            if (a.Length == 0 || b.Length == 0)
            {
                push = Vector2.Zero;
                return false;
            }

            if (convexA && convexB && a.Length >= 3 && b.Length >= 3)
            {
                return SeparatingAxes(a, b, out push);
            }

            // General (concave) case: overlap when an edge crosses an edge or one polygon has a
            // vertex inside the other. The push is the deepest vertex penetration.
            bool overlap = false;
            float deepest = -1;
            push = Vector2.Zero;

            if (b.Length >= 3)
            {
                for (int i = 0; i < a.Length; i++)
                {
                    if (IsInside(b, a[i]))
                    {
                        overlap = true;
                        Vector2 outOfB = ClosestPointOnEdges(b, a[i]) - a[i];
                        float depth = outOfB.LengthSquared();
                        if (depth > deepest)
                        {
                            deepest = depth;
                            push = outOfB;
                        }
                    }
                }
            }
            if (a.Length >= 3)
            {
                for (int i = 0; i < b.Length; i++)
                {
                    if (IsInside(a, b[i]))
                    {
                        overlap = true;
                        Vector2 outOfA = ClosestPointOnEdges(a, b[i]) - b[i];
                        float depth = outOfA.LengthSquared();
                        if (depth > deepest)
                        {
                            deepest = depth;
                            push = -outOfA;
                        }
                    }
                }
            }

            if (!overlap)
            {
                overlap = EdgesCross(a, b);
            }
            if (!overlap)
            {
                push = Vector2.Zero;
                return false;
            }
            if (deepest <= 0)
            {
                Vector2 axisPush;
                if (SeparatingAxes(a, b, out axisPush))
                {
                    push = axisPush;
                }
            }
            return true;
        }

        /// <summary>
        /// Separating-axis test on the edge normals of both vertex loops. For convex loops this
        /// is exact; push is the smallest move of a along one of those axes.
        /// </summary>
        static bool SeparatingAxes(Vector2[] a, Vector2[] b, out Vector2 push)
        {
            float smallest = float.MaxValue;
            Vector2 bestAxis = Vector2.Zero;

            for (int pass = 0; pass < 2; pass++)
            {
                Vector2[] loop = pass == 0 ? a : b;
                int count = loop.Length;
                if (count < 2)
                {
                    continue;
                }
                for (int i = 0; i < count; i++)
                {
                    Vector2 edge = loop[(i + 1) % count] - loop[i];
                    if (edge == Vector2.Zero)
                    {
                        continue;
                    }
                    Vector2 axis = Vector2.Normalize(new Vector2(-edge.Y, edge.X));

                    float minA, maxA, minB, maxB;
                    Project(a, axis, out minA, out maxA);
                    Project(b, axis, out minB, out maxB);
                    float overlap = System.Math.Min(maxA, maxB) - System.Math.Max(minA, minB);
                    if (overlap <= 0)
                    {
                        push = Vector2.Zero;
                        return false;
                    }
                    // Moving a to either side: take the shorter way out along this axis.
                    float outPositive = maxB - minA;
                    float outNegative = maxA - minB;
                    if (outPositive < outNegative)
                    {
                        if (outPositive < smallest)
                        {
                            smallest = outPositive;
                            bestAxis = axis;
                        }
                    }
                    else if (outNegative < smallest)
                    {
                        smallest = outNegative;
                        bestAxis = -axis;
                    }
                }
            }

            push = smallest == float.MaxValue ? Vector2.Zero : bestAxis * smallest;
            return true;
        }

        static void Project(Vector2[] vertices, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                float value = Vector2.Dot(vertices[i], axis);
                if (value < min) min = value;
                if (value > max) max = value;
            }
        }

        #endregion

        #region Helpers

        /// <summary>Even-odd test of a point against the closed loop of vertices.</summary>
        internal static bool IsInside(Vector2[] vertices, Vector2 point)
        {
            bool inside = false;
            int count = vertices.Length;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                Vector2 vi = vertices[i];
                Vector2 vj = vertices[j];
                if ((vi.Y > point.Y) != (vj.Y > point.Y))
                {
                    float crossX = vj.X + (point.Y - vj.Y) * (vi.X - vj.X) / (vi.Y - vj.Y);
                    if (point.X < crossX)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        static Vector2 ClosestPointOnEdges(Vector2[] vertices, Vector2 point)
        {
            int count = vertices.Length;
            if (count == 1)
            {
                return vertices[0];
            }
            Vector2 best = vertices[0];
            float bestDistance = float.MaxValue;
            int edges = count == 2 ? 1 : count;
            for (int i = 0; i < edges; i++)
            {
                Vector2 candidate = ClosestPointOnSegment(vertices[i], vertices[(i + 1) % count], point);
                float distance = Vector2.DistanceSquared(candidate, point);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = candidate;
                }
            }
            return best;
        }

        static Vector2 ClosestPointOnSegment(Vector2 start, Vector2 end, Vector2 point)
        {
            Vector2 segment = end - start;
            float lengthSquared = segment.LengthSquared();
            if (lengthSquared == 0)
            {
                return start;
            }
            float t = Vector2.Dot(point - start, segment) / lengthSquared;
            t = MathHelper.Clamp(t, 0, 1);
            return start + segment * t;
        }

        /// <summary>Outward normal of the edge the point lies on (used when a centre sits exactly on an edge).</summary>
        static Vector2 EdgeOutwardNormalAt(Vector2[] vertices, Vector2 point)
        {
            int count = vertices.Length;
            int bestEdge = 0;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < count; i++)
            {
                Vector2 candidate = ClosestPointOnSegment(vertices[i], vertices[(i + 1) % count], point);
                float distance = Vector2.DistanceSquared(candidate, point);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    bestEdge = i;
                }
            }
            Vector2 edge = vertices[(bestEdge + 1) % count] - vertices[bestEdge];
            if (edge == Vector2.Zero)
            {
                return Vector2.UnitX;
            }
            Vector2 normal = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
            // Pointing away from the loop's centre.
            Vector2 centre = Vector2.Zero;
            for (int i = 0; i < count; i++)
            {
                centre += vertices[i];
            }
            centre /= count;
            if (Vector2.Dot(normal, point - centre) < 0)
            {
                normal = -normal;
            }
            return normal;
        }

        static bool EdgesCross(Vector2[] a, Vector2[] b)
        {
            int edgesA = a.Length == 2 ? 1 : a.Length;
            int edgesB = b.Length == 2 ? 1 : b.Length;
            for (int i = 0; i < edgesA; i++)
            {
                Vector2 a1 = a[i];
                Vector2 a2 = a[(i + 1) % a.Length];
                for (int j = 0; j < edgesB; j++)
                {
                    if (SegmentsCross(a1, a2, b[j], b[(j + 1) % b.Length]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static bool SegmentsCross(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Cross(q2 - q1, p1 - q1);
            float d2 = Cross(q2 - q1, p2 - q1);
            float d3 = Cross(p2 - p1, q1 - p1);
            float d4 = Cross(p2 - p1, q2 - p1);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) &&
                   ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }

        static float Cross(Vector2 u, Vector2 v)
        {
            return u.X * v.Y - u.Y * v.X;
        }

        #endregion
    }
}
