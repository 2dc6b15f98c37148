#if FRB_MDX
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DraleTor;
#endif
using FlatRedBall.Graphics;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;
using DraleTor.Objects;

namespace IxnoVik.LevelEditor.Objects
{
	public class LE_SlowZone : LE_GenericObject
	{
        public override void Initialize()
        {
            _name = "SlowZone";
            _object_type = LE_Map.MapObject.MapObject_SlowZone;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Decors/Slow_Area", RenderManager.MaterialType.Lambert, Vector3.Zero, Vector3.Zero, Vector3.One);

            _selection_collision = Polygon.CreateRectangle(3, 3);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
	}
}
