/*
 * Places an editor-side air strike marker. Initialize creates a scaled model through the render
 * manager and a hidden 1x1 red rectangle used for selection. Update then copies the object's
 * stored position and rotation onto both, so it must run after each move for the visuals to
 * follow.
 */
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using IxnoVik.GraphicEngine;

using Microsoft.Xna.Framework;

namespace IxnoVik.LevelEditor.Objects {
    public class LE_AirStrikePoint : DraleTor.Objects.LE_GenericObject {
        public override void Initialize() {
            _object_type = DraleTor.LE_Map.MapObject.MapObject_AirStrikePoint;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/NukePlane", RenderManager.MaterialType.Default, Vector3.Zero, Vector3.Zero, new Vector3(0.2f));
            _selection_collision = Polygon.CreateRectangle(1f, 1f);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
        public override void Update() {
            if (_drawable_batch != null) {
                _drawable_batch.Position = _position;
                // The model sits 0.1 above the stored Z, while the selection polygon keeps the
                // unshifted position.
                _drawable_batch.Z += 0.1f;

                _drawable_batch.RotationX = _rotation.X;
                _drawable_batch.RotationY = _rotation.Y;
                // The model's Z rotation is a quarter turn (pi/2) less than the stored one, while
                // the selection polygon below uses the stored Z rotation as is.
                _drawable_batch.RotationZ = _rotation.Z - MathHelper.PiOver2;
            }
            if (_selection_collision != null) {
                _selection_collision.Position = _position;
                _selection_collision.RotationZ = _rotation.Z;
            }
        }
    }
}
