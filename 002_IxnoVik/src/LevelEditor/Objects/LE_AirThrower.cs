/*
 * Level-editor marker for an air thrower: a hidden red selection strip plus a looping particle
 * effect, both kept at the object's position and Z rotation on each Update and removed in Destroy.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;

using Point = FlatRedBall.Math.Geometry.Point;


namespace IxnoVik.LevelEditor.Objects
{
	public class LE_AirThrower : DraleTor.Objects.LE_GenericObject
	{
		private SPG_ParticleHandler _particles;
		private float _delay;
		public float Delay
		{
			get { return _delay; }
			set { _delay = value; }
		}

		public override void Initialize()
		{
            _object_type = DraleTor.LE_Map.MapObject.MapObject_AirThrower;

			_selection_collision = new Polygon();
			// A 15 by 2 strip starting at the origin and running along local +X; the first point
			// is repeated to close the outline.
			Point[] points = {new Point(0, 1),
							  new Point(15, 1),
							  new Point(15, -1),
							  new Point(0, -1),
							  new Point(0, 1)};
			_selection_collision.Points = points;
			ShapeManager.AddPolygon(_selection_collision);
			_selection_collision.Color = Color.Red;
			_selection_collision.Visible = false;

			_particles = RenderManager.Instance.AddParticlesSystem("Air_Throw", Position);
			_particles.Play();
			_particles.KeepAlive = true;
		}

		public override void Update()
		{
			if (_particles != null)
			{
				float angle = RotationZ;
				// The angle is in radians: a RotationZ of 0 gives (1, 0, 0), along the strip, and
				// π/2 gives (0, 1, 0).
				_particles.ForceDirection(new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0));
				_particles.SetPosition(Position);

				// Restarting when finished keeps the effect looping for as long as the object
				// exists.
				if (_particles.IsOver())
					_particles.Play();
			}

			if (_selection_collision != null)
			{
				_selection_collision.Position = _position;
				_selection_collision.RotationZ = _rotation.Z;
			}
		}

		public override void Destroy()
		{
			if (_selection_collision != null)
				FlatRedBall.Math.Geometry.ShapeManager.Remove(_selection_collision);

			if (_particles != null)
				RenderManager.Instance.RemoveParticle(_particles);
		}
	}
}
