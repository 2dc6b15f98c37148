/*
 * Progressive door for the level editor. Initialize sets the map object type and adds the
 * normal-mapped door model at scale (2, 1, 1), so it is twice as long along X only. It also
 * registers a hidden red 1 by 1 selection rectangle, and the inherited Update places both at the
 * stored position and rotation.
 */
using DraleTor.Objects;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;

namespace IxnoVik.LevelEditor.Objects
{
    public class LE_ProgressiveDoor : LE_GenericObject
    {
        public override void Initialize()
        {
            _object_type = DraleTor.LE_Map.MapObject.MapObject_ProgressiveDoor;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/ProgressiveDoor", RenderManager.MaterialType.NormalMap,
                Vector3.Zero, Vector3.Zero, new Vector3(2, 1, 1));

            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
    }
}
