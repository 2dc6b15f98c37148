// Stand-in for the FlatRedBall engine: ShapeManager, which holds the shapes added to the engine
// and moves the automatically updated ones each frame. Shapes are kept with their Visible flag
// but never drawn.
using System.Collections.Generic;
using FlatRedBall.Graphics;

namespace FlatRedBall.Math.Geometry
{
    public static class ShapeManager
    {
        static readonly List<PositionedObject> sShapes = new List<PositionedObject>();
        static readonly List<PositionedObject> sAutomaticallyUpdatedShapes = new List<PositionedObject>();

        /// <summary>The shapes moved automatically each frame.</summary>
        internal static IList<PositionedObject> AutomaticallyUpdatedShapes
        {
            get { return sAutomaticallyUpdatedShapes; }
        }

        #region Adding

        public static Circle AddCircle()
        {
            Circle circle = new Circle();
            Add(circle, true);
            return circle;
        }

        public static Polygon AddPolygon()
        {
            Polygon polygon = new Polygon();
            Add(polygon, true);
            return polygon;
        }

        public static Polygon AddPolygon(Polygon polygon)
        {
            Add(polygon, true);
            return polygon;
        }

        public static AxisAlignedRectangle AddAxisAlignedRectangle()
        {
            AxisAlignedRectangle rectangle = new AxisAlignedRectangle();
            Add(rectangle, true);
            return rectangle;
        }

        /// <summary>
        /// Adds the shape to the manager. The layer is not used, as shapes are not drawn. An
        /// automatically updated shape is moved every frame by ShapeManager.Update.
        /// </summary>
        public static void AddToLayer(Circle circle, Layer layer, bool makeAutomaticallyUpdated = true)
        {
            Add(circle, makeAutomaticallyUpdated);
        }

        public static void AddToLayer(AxisAlignedRectangle rectangle, Layer layer, bool makeAutomaticallyUpdated = true)
        {
            Add(rectangle, makeAutomaticallyUpdated);
        }

        public static void AddToLayer(Polygon polygon, Layer layer, bool makeAutomaticallyUpdated = true)
        {
            Add(polygon, makeAutomaticallyUpdated);
        }

        #endregion

        #region Removing

        public static void Remove(Circle circleToRemove)
        {
            RemoveShape(circleToRemove);
        }

        public static void Remove(AxisAlignedRectangle axisAlignedRectangleToRemove)
        {
            RemoveShape(axisAlignedRectangleToRemove);
        }

        public static void Remove(Polygon polygonToRemove)
        {
            RemoveShape(polygonToRemove);
        }

        #endregion

        #region Per-frame update

        /// <summary>
        /// Moves every automatically updated shape for this frame (TimedActivity with
        /// TimeManager.SecondDifference), then brings the attached ones in line with their
        /// parents (UpdateDependencies with TimeManager.CurrentTime). Called once per frame by
        /// FlatRedBallServices.Update, after the managed positioned objects were updated.
        /// </summary>
        public static void Update()
        {
            float secondDifference = TimeManager.SecondDifference;
            double currentTime = TimeManager.CurrentTime;

            for (int i = 0; i < sAutomaticallyUpdatedShapes.Count; i++)
            {
                sAutomaticallyUpdatedShapes[i].TimedActivity(secondDifference);
            }
            for (int i = 0; i < sAutomaticallyUpdatedShapes.Count; i++)
            {
                sAutomaticallyUpdatedShapes[i].UpdateDependencies(currentTime);
            }
        }

        #endregion

        static void Add(PositionedObject shape, bool makeAutomaticallyUpdated)
        {
            if (shape == null)
            {
                return;
            }
            if (!sShapes.Contains(shape))
            {
                sShapes.Add(shape);
            }
            if (makeAutomaticallyUpdated)
            {
                if (!sAutomaticallyUpdatedShapes.Contains(shape))
                {
                    sAutomaticallyUpdatedShapes.Add(shape);
                }
            }
            else
            {
                sAutomaticallyUpdatedShapes.Remove(shape);
            }
        }

        static void RemoveShape(PositionedObject shape)
        {
            if (shape == null)
            {
                return;
            }
            sShapes.Remove(shape);
            sAutomaticallyUpdatedShapes.Remove(shape);
        }
    }
}
