/*
 * Prepares a hiding turret for the level editor: it tags its map object type, registers a
 * normal-mapped turret model at the origin with unit scale, and builds a selection shape.
 */
using FlatRedBall.Math.Geometry;
using System.Xml.Serialization;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;

namespace DraleTor.Objects
{
    public class LE_HidingTurret : LE_GenericObject
    {
        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_HidingTurret;

            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/Turret",
                RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, 0),
                new Vector3(0, 0, 0),
                new Vector3(1));

            // A 1 by 1 rectangle, red and hidden, is registered with the shape manager as the pick
            // area.
            _selection_collision = Polygon.CreateRectangle(1, 1);

            ShapeManager.AddPolygon(_selection_collision);

            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
    }
}
