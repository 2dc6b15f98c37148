#if FRB_MDX
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DraleTor;
#endif
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;
using DraleTor.Objects;

namespace IxnoVik.LevelEditor.Objects
{
	public class LE_Treadmill : LE_GenericObject
	{
        public override void Initialize()
        {
            _name = "Treadmill";
            _object_type = LE_Map.MapObject.MapObject_Treadmill;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/Treadmill", RenderManager.MaterialType.NormalMap, Vector3.Zero, Vector3.Zero, new Vector3(1));

            _selection_collision = Polygon.CreateRectangle(6, 2);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
	}
}
