/*
 * Level-editor scripted turret. Initialize tags the object type and adds the turret mesh with
 * normal-map material at the origin, with zero rotation and unit scale. It then registers a hidden
 * red 1x1 selection rectangle with ShapeManager.
 */
using System;
using IxnoVik.GraphicEngine.DrawableBatches;
using Microsoft.Xna.Framework;

using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using IxnoVik.GraphicEngine;

using DraleTor;
using DraleTor.Objects;

namespace IxnoVik.LevelEditor.Objects
{
    public class LE_ScriptedTurret : LE_GenericObject
    {
        private string _type;

        public string Type { get { return _type; } set { _type = value; } }


        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_ScriptedTurret;

            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/Turret",
                                                                RenderManager.MaterialType.NormalMap,
                                                                new Vector3(0.0f, 0.0f, 0.0f),
                                                                new Vector3(0.0f, 0.0f, 0.0f),
                                                                new Vector3(1.0f));

            _selection_collision = Polygon.CreateRectangle(1.0f, 1.0f);
            ShapeManager.AddPolygon(_selection_collision);

            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;

            // _type defaults to "0" only when nothing was assigned through Type before Initialize;
            // a value set earlier is kept.
            if (_type == null)
                _type = "0";
        }
    }
}
