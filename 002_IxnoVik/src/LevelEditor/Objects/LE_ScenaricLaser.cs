/*
 * Level-editor object for a laser beam strung between two pillar models. Initialize loads both
 * pillars, registers a hidden red selection rectangle, and creates a first beam segment. Every
 * Update places the pillars on either side of the object along its Z rotation, stretches the beam
 * between them at just above the object's height, and applies the two colors. The spline names and
 * timing values are only stored here and exposed as properties. Destroy removes the beam, the
 * polygon and both pillar models.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using NorroLor;
using IxnoVik.GraphicEngine;
using DraleTor.Objects;

namespace IxnoVik.LevelEditor.Objects
{
    public class LE_ScenaricLaser : LE_GenericObject
    {
        #region Variables
        /// <summary>
        /// Half the distance between the pillars. Each pillar sits _scale units from the object's
        /// position, so the default 5 places them 10 units apart.
        /// </summary>
        private float _scale = 5.0f;

        private Color _color1;
        private Color _color2;
        private string _spline_name_1;
        private string _spline_name_2;
        private float _time_active;
        private float _time_off;
        private float _delay;

        private SPG_LaserBeam _laser;
        private SPG_ModelDrawableBatch _first_pylon_model;
        private SPG_ModelDrawableBatch _second_pylon_model;
        #endregion

        #region Properties
        public Color Color1
        {
            get { return _color1; }
            set { _color1 = value; }
        }
        public Color Color2
        {
            get { return _color2; }
            set { _color2 = value; }
        }
        public float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public string SplineName1
        {
            get { return _spline_name_1; }
            set { _spline_name_1 = value; }
        }

        public string SplineName2
        {
            get { return _spline_name_2; }
            set { _spline_name_2 = value; }
        }

        public float TimeActive
        {
            get { return _time_active; }
            set { _time_active = value; }
        }

        public float TimeOff
        {
            get { return _time_off; }
            set { _time_off = value; }
        }

        public float Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }
        #endregion

        #region Methods
        public override void Initialize()
        {
            _name = "ScenaricLaser";

            _object_type = DraleTor.LE_Map.MapObject.MapObject_ScenaricLaser;

            _first_pylon_model = RenderManager.Instance.AddModel("Models/DestructibleModels/Jungle_Pillar", RenderManager.MaterialType.NormalMap, new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1));
            _second_pylon_model = RenderManager.Instance.AddModel("Models/DestructibleModels/Jungle_Pillar", RenderManager.MaterialType.NormalMap, new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1));

            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;

            // This first segment spans _scale in X around the origin. Update replaces its ends
            // with the pillar positions every frame.
            _laser = new SPG_LaserBeam(new Vector3(- _scale * 0.5f, 0f, this.PositionZ), new Vector3(_scale * 0.5f, 0f, PositionZ), 1, Color.Red, Color.DarkRed);
        }

        public override void Update()
        {
            // Pillars sit on opposite sides of the object along its Z rotation. For example, scale
            // 5, rotation 0 and position (10, 2) give pillars at (5, 2, 0) and (15, 2, 0). At
            // rotation π/2 they move to (10, -3, 0) and (10, 7, 0). Their Z is always 0.
            _first_pylon_model.Position = new Vector3(-_scale * (float)Math.Cos(this.RotationZ) + this.PositionX, -_scale * (float)Math.Sin(this.RotationZ) + this.PositionY, 0);

            _second_pylon_model.Position = new Vector3(_scale * (float)Math.Cos(this.RotationZ) + this.PositionX, _scale * (float)Math.Sin(this.RotationZ) + this.PositionY, 0);

            // The beam uses only the pillars' X and Y. Its height is set half a unit above the
            // object's Z, and the colors are reapplied each frame, so property changes show at
            // once.
            _laser.UpdatePosition(new Vector2(_first_pylon_model.Position.X, _first_pylon_model.Position.Y), new Vector2(_second_pylon_model.Position.X, _second_pylon_model.Position.Y));

            _laser.SetHeight(this.PositionZ + 0.5f);
            
            _laser.UpdateColors(_color1, _color2);

            if(_selection_collision != null)
            {
                _selection_collision.Position = _position;
                _selection_collision.RotationZ = _rotation.Z;
            }
        }

        public override void Destroy()
        {
            // _laser is used without a null check, so Destroy needs Initialize to have run.
            _laser.Remove();

            if (_selection_collision != null) ShapeManager.Remove(_selection_collision);
            if (_first_pylon_model != null) RenderManager.Instance.RemoveModel(_first_pylon_model);
            if (_second_pylon_model != null) RenderManager.Instance.RemoveModel(_second_pylon_model);
        }
        #endregion
    }
}
