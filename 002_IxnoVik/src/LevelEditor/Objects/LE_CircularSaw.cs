/*
 * Level-editor object for a circular saw. Initialize tags it with the circular-saw map object type
 * and loads the saw model at the current Position, flattened to 0.2 on Z. It also adds a hidden
 * red 1x1 rectangle to the shape manager, which serves as the selection collision. SplineName
 * holds a spline name.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using IxnoVik.GraphicEngine;
using DraleTor;
using DraleTor.Objects;

namespace IxnoVik.LevelEditor.Objects
{
    public class LE_CircularSaw : LE_GenericObject
    {
        private string _spline_name;

        public string SplineName
        {
            get { return _spline_name; }
            set { _spline_name = value; }
        }
        
        public LE_CircularSaw()
        {
            // No initializer sets the field, so this branch always runs and SplineName starts as
            // an empty string.
            if (_spline_name == null)
            {
                _spline_name = "";
            }
        }

        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_CircularSaw;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Decors/Circular_Saw", RenderManager.MaterialType.Lambert, Position, new Vector3(0, 0, 0), new Vector3(1, 1, 0.2f));
            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
    }
}
