/*
 * Level-editor map object that places a named particle system. Initialize tags the object type,
 * registers a hidden red 1x1 selection rectangle, and starts the particle effect through
 * ChangeParticle. Update moves the particles and the selection polygon to the object's position
 * and Z rotation. PlayParticle and StopParticle resume or pause the current system. Destroy
 * removes the model batch, the polygon and the particle system from their managers.
 */
using System.Collections.Generic;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;
using DraleTor.Objects;

namespace DraleTor.Objects
{
    public class LE_ParticleSystem : LE_GenericObject
    {
        #region Variables
        private SPG_ParticleHandler _particles;
        private string _particle_name;
        #endregion

        public string ParticleName
        {
            get { return _particle_name; }
            set { _particle_name = value; }
        }

        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_Particles;
            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;   
            // A null name falls back to "Exit_Gate", so ChangeParticle always gets a name.
            if (_particle_name == null) _particle_name = "Exit_Gate";

            ChangeParticle(_particle_name);
        }
        public override void Update()
        {
            // The particle system and the selection polygon are both moved here from _position and
            // the Z rotation.
            if (_particles != null) _particles.SetPosition(_position);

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
            if (_selection_collision != null) ShapeManager.Remove(_selection_collision);
            if(_particles != null) RenderManager.Instance.RemoveParticle(_particles);
        }

        public void ChangeParticle(string name)
        {
            // The old system is removed first, so switching names leaves one system registered
            // with the renderer.
            if (_particles != null)
            {
                RenderManager.Instance.RemoveParticle(_particles);
            }
            _particle_name = name;

            // The new system starts at the current position and plays at once.
            _particles = RenderManager.Instance.AddParticlesSystem(_particle_name, this.Position);

            _particles.Play();
        }

        public void PlayParticle()
        {
            if (_particles != null)
            {
                _particles.Play();
            }
        }

        public void StopParticle()
        {
            if (_particles != null)
            {
                // Pauses rather than removes, so PlayParticle can resume the same system.
                _particles.Pause();
            }
        }
    }
}
