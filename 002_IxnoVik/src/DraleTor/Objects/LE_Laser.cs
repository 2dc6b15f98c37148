using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using NorroLor;
using IxnoVik.GraphicEngine;

namespace DraleTor.Objects
{
    /// <summary>
    /// Editor laser: a beam between two pylons placed Scale units on either side of the object
    /// along its Z rotation. At run time it becomes a ScenaricLaser running from one pylon to the
    /// other, in the colours Color1 and Color2.
    /// </summary>
    public class LE_Laser : LE_GenericObject
    {
        #region Variables
        /// <summary>
        /// Half the distance between the two pylons; the default of 5 puts them 10 units apart.
        /// </summary>
        private float _scale = 5.0f;

        private Color _color1 = Color.Red;
        private Color _color2 = Color.DarkRed;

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
        #endregion

        #region Methods
        public override void Initialize()
        {
            _name = "Laser";

            _object_type = LE_Map.MapObject.MapObject_Laser;

            _first_pylon_model = RenderManager.Instance.AddModel("Models/DestructibleModels/Jungle_Pillar", RenderManager.MaterialType.NormalMap, new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1));
            _second_pylon_model = RenderManager.Instance.AddModel("Models/DestructibleModels/Jungle_Pillar", RenderManager.MaterialType.NormalMap, new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1));

            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;

            // Update moves both ends onto the pylons every frame.
            _laser = new SPG_LaserBeam(new Vector3(-_scale * 0.5f, 0f, this.PositionZ), new Vector3(_scale * 0.5f, 0f, PositionZ), 1, _color1, _color2);
        }

        public override void Update()
        {
            // Same placement the game uses for the run-time laser: position minus or plus
            // (cos, sin) of RotationZ times Scale.
            _first_pylon_model.Position = new Vector3(-_scale * (float)Math.Cos(this.RotationZ) + this.PositionX, -_scale * (float)Math.Sin(this.RotationZ) + this.PositionY, 0);
            _second_pylon_model.Position = new Vector3(_scale * (float)Math.Cos(this.RotationZ) + this.PositionX, _scale * (float)Math.Sin(this.RotationZ) + this.PositionY, 0);

            _laser.UpdatePosition(new Vector2(_first_pylon_model.Position.X, _first_pylon_model.Position.Y), new Vector2(_second_pylon_model.Position.X, _second_pylon_model.Position.Y));
            _laser.SetHeight(this.PositionZ);
            _laser.UpdateColors(_color1, _color2);

            if (_selection_collision != null)
            {
                _selection_collision.Position = _position;
                _selection_collision.RotationZ = _rotation.Z;
            }
        }

        public override void Destroy()
        {
            if (_laser != null) _laser.Remove();

            if (_selection_collision != null) ShapeManager.Remove(_selection_collision);
            if (_first_pylon_model != null) RenderManager.Instance.RemoveModel(_first_pylon_model);
            if (_second_pylon_model != null) RenderManager.Instance.RemoveModel(_second_pylon_model);
        }
        #endregion
    }
}
