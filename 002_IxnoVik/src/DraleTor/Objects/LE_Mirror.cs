/*
 * Places a mirror decoration in the level editor: Initialize loads the mirror model and a hidden
 * red selection rectangle, and Update copies the object's position and rotation onto both each
 * frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using FlatRedBall.Content;
using System.Xml.Serialization;
using Color = Microsoft.Xna.Framework.Color;

using IxnoVik;
using NorroLor;
using IxnoVik.GraphicEngine;

namespace DraleTor.Objects
{
    public class LE_Mirror : LE_GenericObject
    {
        /// <summary>
        /// Initialize must run before Update, since Update only moves the model and rectangle when
        /// they are not null.
        /// </summary>
        public override void Initialize()
        {
            _name = "Mirror";
            _object_type = LE_Map.MapObject.MapObject_Mirror;

            _drawable_batch = RenderManager.Instance.AddModel("Models/Decors/Mirror",
                                                              RenderManager.MaterialType.Lambert,
                                                              Position,
                                                              new Vector3(0.0f, 0.0f, 0.0f),
                                                              new Vector3(1.0f, 1.0f, 1.0f));

            // The 0.5 by 1.8 rectangle is the area used for picking the object, registered with
            // ShapeManager and kept hidden.
            _selection_collision = Polygon.CreateRectangle(0.5f, 1.8f);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;
        }

        public override void Update()
        {
            if (_drawable_batch != null)
            {
                _drawable_batch.Position = _position;
                _drawable_batch.RotationX = _rotation.X;
                _drawable_batch.RotationY = _rotation.Y;
                // The model gets a quarter turn less on Z than the object; with rotation Z of 0
                // the model sits at about -1.5708 radians.
                _drawable_batch.RotationZ = _rotation.Z - (float)(Math.PI/2.0f);
            }

            if (_selection_collision != null)
            {
                _selection_collision.Position = _position;
                // The selection rectangle takes the unshifted Z rotation, so it follows the
                // object's own angle rather than the model's.
                _selection_collision.RotationZ = _rotation.Z;

                if ((!_selection_collision.Visible && _object_type == LE_Map.MapObject.MapObject_Treadmill)
                ||  (!_selection_collision.Visible && _object_type == LE_Map.MapObject.MapObject_SlowZone))
                    _selection_collision.Visible = true;
            }
        }
    }
}
