/*
 * Bonus barrel for the level editor. Initialize sets the map object type and adds the
 * experience-item model at the origin, scaled by 2 on every axis. It also registers a hidden red 1
 * by 1 selection rectangle with ShapeManager; the inherited Update later moves both to the stored
 * position. The Type string is only stored and exposed.
 */
using System;
using FlatRedBall.Math.Geometry;
using DraleTor.Objects;
using NorroLor;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using FlatRedBall;


namespace IxnoVik.LevelEditor.Objects
{
    public class LE_BonusBarrel : LE_GenericObject
    {
        private string _type;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public override void Initialize()
        {
            _object_type = DraleTor.LE_Map.MapObject.MapObject_BonusBarrel;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/Xp_item", RenderManager.MaterialType.Lambert,
                new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(2));
            
            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }
    }
}
