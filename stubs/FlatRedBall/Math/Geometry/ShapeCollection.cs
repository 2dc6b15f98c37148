// Stand-in for the FlatRedBall engine: ShapeCollection, a group of circles, polygons and
// axis-aligned rectangles that is added to the managers, attached and collided as one, and that
// is read from the game's collision files (.shcx).
//
// Collision with masses: in CollideAgainstMove/CollideAgainstBounce the first shape (this) moves
// otherMass / (thisMass + otherMass) of the separation and the other the rest, so (0, 1) moves
// only this shape. An attached shape moves its whole attachment tree.
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Geometry
{
    public class ShapeCollection
    {
        readonly PositionedObjectList<Circle> mCircles = new PositionedObjectList<Circle>();
        readonly PositionedObjectList<Polygon> mPolygons = new PositionedObjectList<Polygon>();
        readonly PositionedObjectList<AxisAlignedRectangle> mAxisAlignedRectangles = new PositionedObjectList<AxisAlignedRectangle>();

        public PositionedObjectList<Circle> Circles { get { return mCircles; } }
        public PositionedObjectList<Polygon> Polygons { get { return mPolygons; } }
        public PositionedObjectList<AxisAlignedRectangle> AxisAlignedRectangles { get { return mAxisAlignedRectangles; } }

        /// <summary>Sets Visible on every shape (kept, not drawn).</summary>
        public bool Visible
        {
            set
            {
                for (int i = 0; i < mCircles.Count; i++) mCircles[i].Visible = value;
                for (int i = 0; i < mPolygons.Count; i++) mPolygons[i].Visible = value;
                for (int i = 0; i < mAxisAlignedRectangles.Count; i++) mAxisAlignedRectangles[i].Visible = value;
            }
        }

        #region Managers

        /// <summary>Adds every shape to the ShapeManager.</summary>
        public void AddToManagers(Layer layer, bool makeAutomaticallyUpdated = true)
        {
            for (int i = 0; i < mCircles.Count; i++) ShapeManager.AddToLayer(mCircles[i], layer, makeAutomaticallyUpdated);
            for (int i = 0; i < mPolygons.Count; i++) ShapeManager.AddToLayer(mPolygons[i], layer, makeAutomaticallyUpdated);
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++) ShapeManager.AddToLayer(mAxisAlignedRectangles[i], layer, makeAutomaticallyUpdated);
        }

        /// <summary>
        /// Removes every shape from the ShapeManager. When all of clearThis,
        /// clearAssociatedContent and clearAttachments are true (the default) the shapes are
        /// also detached and the collection is emptied; the rectangles then stay in it when
        /// clearAxisAlignedRectangles is false. Passing false for any of the first three keeps
        /// the shapes in the collection and attached, as pooled entities need.
        /// </summary>
        public void RemoveFromManagers(bool clearThis = true, bool clearAssociatedContent = true,
            bool clearAxisAlignedRectangles = true, bool clearAttachments = true)
        {
            for (int i = 0; i < mCircles.Count; i++) ShapeManager.Remove(mCircles[i]);
            for (int i = 0; i < mPolygons.Count; i++) ShapeManager.Remove(mPolygons[i]);
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++) ShapeManager.Remove(mAxisAlignedRectangles[i]);

            if (clearThis && clearAssociatedContent && clearAttachments)
            {
                for (int i = 0; i < mCircles.Count; i++) mCircles[i].Detach();
                for (int i = 0; i < mPolygons.Count; i++) mPolygons[i].Detach();
                mCircles.Clear();
                mPolygons.Clear();
                if (clearAxisAlignedRectangles)
                {
                    for (int i = 0; i < mAxisAlignedRectangles.Count; i++) mAxisAlignedRectangles[i].Detach();
                    mAxisAlignedRectangles.Clear();
                }
            }
        }

        #endregion

        #region Attachment and placement

        /// <summary>Attaches every shape to newParent.</summary>
        public void AttachTo(PositionedObject newParent, bool changeRelative)
        {
            for (int i = 0; i < mCircles.Count; i++) mCircles[i].AttachTo(newParent, changeRelative);
            for (int i = 0; i < mPolygons.Count; i++) mPolygons[i].AttachTo(newParent, changeRelative);
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++) mAxisAlignedRectangles[i].AttachTo(newParent, changeRelative);
        }

        /// <summary>Attaches to newParent every shape that has no parent yet.</summary>
        public void AttachAllDetachedTo(PositionedObject newParent, bool changeRelative)
        {
            for (int i = 0; i < mCircles.Count; i++) if (mCircles[i].Parent == null) mCircles[i].AttachTo(newParent, changeRelative);
            for (int i = 0; i < mPolygons.Count; i++) if (mPolygons[i].Parent == null) mPolygons[i].AttachTo(newParent, changeRelative);
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++) if (mAxisAlignedRectangles[i].Parent == null) mAxisAlignedRectangles[i].AttachTo(newParent, changeRelative);
        }

        /// <summary>
        /// Moves every shape by shiftVector: the relative position of attached shapes, the
        /// absolute position of the others.
        /// </summary>
        public void Shift(Vector3 shiftVector)
        {
            for (int i = 0; i < mCircles.Count; i++) ShiftShape(mCircles[i], shiftVector);
            for (int i = 0; i < mPolygons.Count; i++) ShiftShape(mPolygons[i], shiftVector);
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++) ShiftShape(mAxisAlignedRectangles[i], shiftVector);
        }

        static void ShiftShape(PositionedObject shape, Vector3 shiftVector)
        {
            if (shape.Parent != null)
            {
                shape.RelativePosition += shiftVector;
            }
            shape.Position += shiftVector;
        }

        /// <summary>A collection holding a copy of every shape (copies are not attached and not in any manager).</summary>
        public ShapeCollection Clone()
        {
            ShapeCollection clone = new ShapeCollection();
            for (int i = 0; i < mCircles.Count; i++) clone.mCircles.Add(mCircles[i].Clone());
            for (int i = 0; i < mPolygons.Count; i++) clone.mPolygons.Add(mPolygons[i].Clone());
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++) clone.mAxisAlignedRectangles.Add(mAxisAlignedRectangles[i].Clone());
            return clone;
        }

        #endregion

        #region Collision (this collection against one shape or another collection)

        public bool CollideAgainst(Circle circle) { return CollideEach(circle, false, 0, 0, 0, false); }
        public bool CollideAgainst(Polygon polygon) { return CollideEach(polygon, false, 0, 0, 0, false); }
        public bool CollideAgainst(AxisAlignedRectangle axisAlignedRectangle) { return CollideEach(axisAlignedRectangle, false, 0, 0, 0, false); }

        public bool CollideAgainst(ShapeCollection shapeCollection)
        {
            return CollideCollection(shapeCollection, false, 0, 0, 0, false);
        }

        public bool CollideAgainstMove(Circle circle, float thisMass, float otherMass) { return CollideEach(circle, true, thisMass, otherMass, 0, false); }
        public bool CollideAgainstMove(Polygon polygon, float thisMass, float otherMass) { return CollideEach(polygon, true, thisMass, otherMass, 0, false); }
        public bool CollideAgainstMove(AxisAlignedRectangle axisAlignedRectangle, float thisMass, float otherMass) { return CollideEach(axisAlignedRectangle, true, thisMass, otherMass, 0, false); }

        public bool CollideAgainstMove(ShapeCollection shapeCollection, float thisMass, float otherMass)
        {
            return CollideCollection(shapeCollection, true, thisMass, otherMass, 0, false);
        }

        public bool CollideAgainstBounce(Circle circle, float thisMass, float otherMass, float elasticity) { return CollideEach(circle, true, thisMass, otherMass, elasticity, true); }
        public bool CollideAgainstBounce(Polygon polygon, float thisMass, float otherMass, float elasticity) { return CollideEach(polygon, true, thisMass, otherMass, elasticity, true); }
        public bool CollideAgainstBounce(AxisAlignedRectangle axisAlignedRectangle, float thisMass, float otherMass, float elasticity) { return CollideEach(axisAlignedRectangle, true, thisMass, otherMass, elasticity, true); }

        public bool CollideAgainstBounce(ShapeCollection shapeCollection, float thisMass, float otherMass, float elasticity)
        {
            return CollideCollection(shapeCollection, true, thisMass, otherMass, elasticity, true);
        }

        // One shape (first, mass shapeMass) against every shape of this collection.
        internal bool CollideShape(PositionedObject shape)
        {
            return CollideEachReversed(shape, false, 0, 0, 0, false);
        }

        internal bool CollideShapeMove(PositionedObject shape, float shapeMass, float collectionMass)
        {
            return CollideEachReversed(shape, true, shapeMass, collectionMass, 0, false);
        }

        internal bool CollideShapeBounce(PositionedObject shape, float shapeMass, float collectionMass, float elasticity)
        {
            return CollideEachReversed(shape, true, shapeMass, collectionMass, elasticity, true);
        }

        bool CollideCollection(ShapeCollection other, bool move, float thisMass, float otherMass, float elasticity, bool bounce)
        {
            bool result = false;
            for (int i = 0; i < other.mCircles.Count; i++)
            {
                result |= CollideEach(other.mCircles[i], move, thisMass, otherMass, elasticity, bounce);
                if (result && !move) return true;
            }
            for (int i = 0; i < other.mPolygons.Count; i++)
            {
                result |= CollideEach(other.mPolygons[i], move, thisMass, otherMass, elasticity, bounce);
                if (result && !move) return true;
            }
            for (int i = 0; i < other.mAxisAlignedRectangles.Count; i++)
            {
                result |= CollideEach(other.mAxisAlignedRectangles[i], move, thisMass, otherMass, elasticity, bounce);
                if (result && !move) return true;
            }
            return result;
        }

        // Every shape of this collection (first) against other (second).
        bool CollideEach(PositionedObject other, bool move, float thisMass, float otherMass, float elasticity, bool bounce)
        {
            bool result = false;
            for (int i = 0; i < mCircles.Count; i++)
            {
                result |= CollidePair(mCircles[i], other, move, thisMass, otherMass, elasticity, bounce);
                if (result && !move) return true;
            }
            for (int i = 0; i < mPolygons.Count; i++)
            {
                result |= CollidePair(mPolygons[i], other, move, thisMass, otherMass, elasticity, bounce);
                if (result && !move) return true;
            }
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++)
            {
                result |= CollidePair(mAxisAlignedRectangles[i], other, move, thisMass, otherMass, elasticity, bounce);
                if (result && !move) return true;
            }
            return result;
        }

        // shape (first) against every shape of this collection (second).
        bool CollideEachReversed(PositionedObject shape, bool move, float shapeMass, float collectionMass, float elasticity, bool bounce)
        {
            bool result = false;
            for (int i = 0; i < mCircles.Count; i++)
            {
                result |= CollidePair(shape, mCircles[i], move, shapeMass, collectionMass, elasticity, bounce);
                if (result && !move) return true;
            }
            for (int i = 0; i < mPolygons.Count; i++)
            {
                result |= CollidePair(shape, mPolygons[i], move, shapeMass, collectionMass, elasticity, bounce);
                if (result && !move) return true;
            }
            for (int i = 0; i < mAxisAlignedRectangles.Count; i++)
            {
                result |= CollidePair(shape, mAxisAlignedRectangles[i], move, shapeMass, collectionMass, elasticity, bounce);
                if (result && !move) return true;
            }
            return result;
        }

        static bool CollidePair(PositionedObject first, PositionedObject second, bool move, float firstMass, float secondMass, float elasticity, bool bounce)
        {
            if (bounce)
            {
                return ShapeCollision.CollideBounce(first, second, firstMass, secondMass, elasticity);
            }
            if (move)
            {
                return ShapeCollision.CollideMove(first, second, firstMass, secondMass);
            }
            return ShapeCollision.Collide(first, second);
        }

        #endregion

        #region Loading

        /// <summary>
        /// Reads a collision file. Schema (attributes default to 0; Radius, ScaleX and ScaleY
        /// to 1):
        /// <code>
        /// &lt;ShapeCollection&gt;
        ///   &lt;Circle Name="" X="" Y="" Z="" Radius="" /&gt;
        ///   &lt;AxisAlignedRectangle Name="" X="" Y="" Z="" ScaleX="" ScaleY="" /&gt;
        ///   &lt;Polygon Name="" X="" Y="" Z="" RotationZ=""&gt;
        ///     &lt;Point X="" Y="" /&gt; ... (in the polygon's own space; repeat the first to close)
        ///   &lt;/Polygon&gt;
        /// &lt;/ShapeCollection&gt;
        /// </code>
        /// Each shape's placement is also stored as its relative placement, so attaching the
        /// shapes to an entity with changeRelative false keeps the file offsets.
        /// A missing file throws FileNotFoundException.
        /// </summary>
        public static ShapeCollection FromFile(string path)
        {
            XDocument document;
            using (Stream stream = File.OpenRead(path))
            {
                document = XDocument.Load(stream);
            }

            ShapeCollection collection = new ShapeCollection();
            foreach (XElement element in document.Root.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "Circle":
                        Circle circle = new Circle();
                        ReadPlacement(element, circle);
                        circle.Radius = ReadFloat(element, "Radius", 1);
                        collection.mCircles.Add(circle);
                        break;
                    case "AxisAlignedRectangle":
                        AxisAlignedRectangle rectangle = new AxisAlignedRectangle(
                            ReadFloat(element, "ScaleX", 1), ReadFloat(element, "ScaleY", 1));
                        ReadPlacement(element, rectangle);
                        collection.mAxisAlignedRectangles.Add(rectangle);
                        break;
                    case "Polygon":
                        Polygon polygon = new Polygon();
                        ReadPlacement(element, polygon);
                        polygon.RotationZ = ReadFloat(element, "RotationZ", 0);
                        polygon.RelativeRotationZ = polygon.RotationZ;
                        System.Collections.Generic.List<Point> points = new System.Collections.Generic.List<Point>();
                        foreach (XElement pointElement in element.Elements("Point"))
                        {
                            points.Add(new Point(ReadFloat(pointElement, "X", 0), ReadFloat(pointElement, "Y", 0)));
                        }
                        polygon.Points = points;
                        collection.mPolygons.Add(polygon);
                        break;
                }
            }
            return collection;
        }

        static void ReadPlacement(XElement element, PositionedObject shape)
        {
            XAttribute name = element.Attribute("Name");
            shape.Name = name == null ? null : name.Value;
            shape.X = ReadFloat(element, "X", 0);
            shape.Y = ReadFloat(element, "Y", 0);
            shape.Z = ReadFloat(element, "Z", 0);
            // The file placement is also the offset used when the shape is attached with
            // changeRelative false.
            shape.RelativePosition = shape.Position;
        }

        static float ReadFloat(XElement element, string attributeName, float defaultValue)
        {
            XAttribute attribute = element.Attribute(attributeName);
            return attribute == null ? defaultValue : float.Parse(attribute.Value, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
