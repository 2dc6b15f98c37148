/*
 * Level-editor object for a fixed flame thrower that carries a Delay value. Initialize sets its
 * map object type and adds the flame-thrower model at the origin, not at Position. It then
 * registers a hidden red 1x1 rectangle with the shape manager, which serves as the selection
 * collision.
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
    public class LE_FixedFlameThrower : LE_GenericObject
    {
        private float _delay;

        public float Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_FixedFlameThrower;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/Flame_Thrower", RenderManager.MaterialType.NormalMap, new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1, 1, 1));
            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
    }
}
