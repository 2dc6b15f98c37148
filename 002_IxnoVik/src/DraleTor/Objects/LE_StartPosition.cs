/*
 * Level-editor start-position marker. Initialize registers a hidden red 1x1 selection rectangle
 * with ShapeManager and starts the "Spawning_effect" particle system at the object's position.
 * Update keeps both following the object's position, and the rectangle also takes the Z rotation.
 * Destroy removes the model batch, the rectangle and the particle system from their managers.
 */
using System.Collections.Generic;

using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using Microsoft.Xna.Framework;

using IxnoVik.GraphicEngine;
using IxnoVik.GraphicEngine.DrawableBatches;

namespace DraleTor.Objects
{
    public class LE_StartPosition : LE_GenericObject
    {
        private SPG_ParticleHandler _particles;

        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_StartPosition;

            _selection_collision = Polygon.CreateRectangle(1.0f, 1.0f);
            ShapeManager.AddPolygon(_selection_collision);

            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;

            _particles = IxnoVik.GraphicEngine.RenderManager.Instance.AddParticlesSystem("Spawning_effect", this.Position);
            _particles.Play();
        }

        public override void Update()
        {
            // These null checks let Update run before Initialize has created the objects without
            // throwing.
            if (_particles != null)
                _particles.SetPosition(_position);

            if (_selection_collision != null)
            {
                _selection_collision.Position = _position;
                _selection_collision.RotationZ = _rotation.Z;
            }
        }

        public override void Destroy()
        {
            if (_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_drawable_batch);
                // Clearing the reference makes a second Destroy call skip RemoveModel.
                _drawable_batch = null;
            }
            if (_selection_collision != null)
            {
                ShapeManager.Remove(_selection_collision);
            }
            if (_particles != null)
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveParticle(_particles);
        }
    }
}
