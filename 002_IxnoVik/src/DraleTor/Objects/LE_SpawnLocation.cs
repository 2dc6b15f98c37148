using System.Collections.Generic;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;

namespace DraleTor.Objects
{
    /// <summary>
    /// Editor object for a named enemy spawn point. Waves refer to it by Name; at run time it
    /// becomes a SpawnLocation. A RotationZ of 0 means unset (the spawn then faces the origin), and
    /// a null ParticleEffect keeps the run-time entity's own effect.
    /// </summary>
    public class LE_SpawnLocation : LE_GenericObject
    {
        #region Variables
        private SPG_ParticleHandler _particles;
        private string _particle_effect;
        #endregion

        /// <summary>
        /// Name of the gate effect played before each spawn; null when the map does not set one.
        /// </summary>
        public string ParticleEffect
        {
            get { return _particle_effect; }
            set { _particle_effect = value; }
        }

        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_SpawnLocation;

            _selection_collision = Polygon.CreateRectangle(1.0f, 1.0f);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;

            // Shows the gate effect the spawn point will play, or the default spawn effect.
            _particles = RenderManager.Instance.AddParticlesSystem(_particle_effect ?? "Spawning_effect", this.Position);
            if (_particles != null)
                _particles.Play();
        }

        public override void Update()
        {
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
                _drawable_batch = null;
            }
            if (_selection_collision != null)
                ShapeManager.Remove(_selection_collision);
            if (_particles != null)
            {
                RenderManager.Instance.RemoveParticle(_particles);
                _particles = null;
            }
        }
    }
}
