/*
 * Level-editor portal: a normal-mapped portal model and a hidden 1 by 1 selection rectangle, both
 * moved to the object's position and rotation each Update, plus the name of the portal it links
 * to.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall.Math.Geometry;

using IxnoVik.GraphicEngine;

namespace IxnoVik.LevelEditor.Objects
{
	public class LE_Portal : DraleTor.Objects.LE_GenericObject
	{
		private string _linked_portal_name;
		public string LinkedPortalName
		{
			get { return _linked_portal_name; }
			set { _linked_portal_name = value; }
		}

		public override void Initialize()
		{
			_object_type = DraleTor.LE_Map.MapObject.MapObject_Portal;
			_drawable_batch = RenderManager.Instance.AddModel("Models/Decors/Portal", RenderManager.MaterialType.NormalMap, Vector3.Zero, Vector3.Zero, Vector3.One);

			_selection_collision = Polygon.CreateRectangle(1.0f, 1.0f);
			ShapeManager.AddPolygon(_selection_collision);
			_selection_collision.Color = Color.Red;
			_selection_collision.Visible = false;

			// A name set before Initialize, such as one loaded from a map, is kept; only an unset
			// name gets the default.
			if (_linked_portal_name == null)
				_linked_portal_name = "Portal1";
		}

		public override void Update()
		{
			if (_drawable_batch != null)
			{
				_drawable_batch.Position = _position;
				_drawable_batch.RotationX = _rotation.X;
				_drawable_batch.RotationY = _rotation.Y;
				// The model is turned half a turn about Z relative to the object, while the
				// selection rectangle uses the unmodified angle.
				_drawable_batch.RotationZ = _rotation.Z - (float)Math.PI;
			}

			if (_selection_collision != null)
			{
				_selection_collision.Position = _position;
				_selection_collision.RotationZ = _rotation.Z;
			}
		}
	}
}
