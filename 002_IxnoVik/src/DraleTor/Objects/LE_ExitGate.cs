/*
 * Puts an exit gate on the map as a particle effect plus a hidden red rectangle used for
 * selection. Initialize registers both with their managers, Update keeps them on the object's
 * position and Z rotation, and Destroy unregisters them along with any drawable batch.
 */
namespace DraleTor.Objects
{
	using System;
	using System.Collections.Generic;
	using FlatRedBall;
	using FlatRedBall.Input;
	using FlatRedBall.Utilities;
	using IxnoVik.GraphicEngine;
	using IxnoVik;
	using DraleTor;

	public class LE_ExitGate : LE_GenericObject
	{
		private SPG_ParticleHandler _particles;
		public override void Initialize()
		{
			_object_type = LE_Map.MapObject.MapObject_ExitGate;
			_selection_collision = FlatRedBall.Math.Geometry.Polygon.CreateRectangle(1, 1);
			FlatRedBall.Math.Geometry.ShapeManager.AddPolygon(_selection_collision);
			_selection_collision.Color = Microsoft.Xna.Framework.Color.Red;
			_selection_collision.Visible = false;

			// Particles start playing at once, at the gate's current Position.
			_particles = RenderManager.Instance.AddParticlesSystem("Exit_Gate", Position);
			_particles.Play();
		}

		public override void Update()
		{
			// The null checks let Update be called before Initialize without throwing.
			if (_particles != null)
			{
				_particles.SetPosition(_position);
			}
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
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(_selection_collision);
			}

			if (_particles != null)
			{
				RenderManager.Instance.RemoveParticle(_particles);
			}
		}
	}
}
