/*
 * Level-editor turret object: Initialize tags its type, loads the turret mesh with the normal-map
 * material at the origin with unit scale, and adds a hidden red 1x1 selection rectangle.
 */
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;

namespace DraleTor.Objects
{
	public class LE_Turret : LE_GenericObject
	{
		public override void Initialize()
		{          
			_object_type = LE_Map.MapObject.MapObject_Turret;
			_drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/Turret", RenderManager.MaterialType.NormalMap, new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(1));
			_selection_collision = Polygon.CreateRectangle(1, 1);
			ShapeManager.AddPolygon(_selection_collision);
			_selection_collision.Color = Color.Red;
			_selection_collision.Visible = false;
		}
	}
}
