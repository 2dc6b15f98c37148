/*
 * Base for level-editor map objects. It stores a position, a rotation and an object type, and
 * subclasses fill the protected model batch and selection polygon in Initialize. Update copies the
 * stored transform onto whichever of those two exists, so edits made through the properties show
 * on screen only after the next Update. Destroy takes the model out of the RenderManager and the
 * polygon out of ShapeManager. GetTypeStr is a static lookup that turns a map object type into a
 * display label.
 */
using System.Collections.Generic;
using FlatRedBall.Math.Geometry;
using NorroLor;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using FlatRedBall;
using FlatRedBall.Graphics;

namespace DraleTor.Objects
{
    public class LE_GenericObject
    {   
        protected string _name;
        protected Vector3 _position = new Vector3();
        protected Vector3 _rotation = new Vector3();
        /// <summary>
        /// Stays MapObject_None until a subclass's Initialize assigns its own type.
        /// </summary>
        protected LE_Map.MapObject _object_type = LE_Map.MapObject.MapObject_None;

        /// <summary>
        /// Null until a subclass creates it in Initialize; Update and Destroy skip it while it is
        /// null.
        /// </summary>
        protected SPG_ModelDrawableBatch _drawable_batch;

        /// <summary>
        /// Like the model batch, this is null until Initialize creates it, and every use checks for
        /// null first.
        /// </summary>
        protected Polygon _selection_collision;

        /// <summary>
        /// XmlSerializer writes this whole vector along with Rotation, Name and ObjectType. The
        /// per-axis properties carry XmlIgnore so no value is written twice, and SelectionCollision
        /// has no setter, so it is not serialized either.
        /// </summary>
        public Vector3 Position
        {
            set { _position = value; }
            get { return _position; }
        }
        [XmlIgnore]
        public float PositionX
        {
            // _position is a struct field, not a property, so this changes the stored vector in
            // place rather than a copy; the other axis setters work the same way.
            set { _position.X = value; }
            get { return _position.X; }
        }
        [XmlIgnore]
        public float PositionY
        {
            set { _position.Y = value; }
            get { return _position.Y; }
        }
        [XmlIgnore]
        public float PositionZ
        {
            set { _position.Z = value; }
            get { return _position.Z; }
        }

        public Vector3 Rotation
        {
            set { _rotation = value; }
            get { return _rotation; }
        }
        [XmlIgnore]
        public float RotationX
        {
            set { _rotation.X = value; }
            get { return _rotation.X; }
        }
        [XmlIgnore]
        public float RotationY
        {
            set { _rotation.Y = value; }
            get { return _rotation.Y; }
        }
        [XmlIgnore]
        public float RotationZ
        {
            set { _rotation.Z = value; }
            get { return _rotation.Z; }
        }

        public Polygon SelectionCollision
        {
            get { return _selection_collision; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public LE_Map.MapObject ObjectType
        {
            get { return _object_type; }
            set { _object_type = value; }
        }

        public virtual void Initialize()
        {
            
        }

        /// <summary>
        /// The model takes all three rotation axes, but the selection polygon takes only the Z
        /// rotation. Until Initialize runs, both fields are null and this does nothing.
        /// </summary>
        public virtual void Update()
        {
            if (_drawable_batch != null)
            {
                _drawable_batch.Position = _position;
                _drawable_batch.RotationX = _rotation.X;
                _drawable_batch.RotationY = _rotation.Y;
                _drawable_batch.RotationZ = _rotation.Z;
            }
            if (_selection_collision != null)
            {
                _selection_collision.Position = _position;
                _selection_collision.RotationZ = _rotation.Z;
            }
        }

        /// <summary>
        /// Clearing the batch field after removal means a later Update or Destroy no longer touches
        /// the removed model.
        /// </summary>
        public virtual void Destroy()
        {
            if (_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_drawable_batch);
                _drawable_batch = null;
            }

            if (_selection_collision != null)
            {
                ShapeManager.Remove(_selection_collision);
            }
        }

        /// <summary>
        /// A label with \n splits over two lines; for example, MapObject_SpawnLocation gives
        /// "Spawn" above "Location". Some labels differ from the enum name, as with ProgressiveDoor
        /// giving "Door" and AirStrikePoint giving "AS_Point". Any type without a case,
        /// MapObject_None included, falls to the default and gives "None".
        /// </summary>
        public static string GetTypeStr(LE_Map.MapObject type)
        {
            switch (type)
            {
                case LE_Map.MapObject.MapObject_Mirror:
                    return "Mirror";
                case LE_Map.MapObject.MapObject_SpawnLocation:
                    return "Spawn\nLocation";
                case LE_Map.MapObject.MapObject_ExitGate:
                    return "ExitGate";
                case LE_Map.MapObject.MapObject_Light:
                    return "Light";
                case LE_Map.MapObject.MapObject_Turret:
                    return "Turret";
                case LE_Map.MapObject.MapObject_HidingTurret:
                    return "HidingTurret";
                case LE_Map.MapObject.MapObject_DestructibleObject:
                    return "Destructible\nObject";
                case LE_Map.MapObject.MapObject_Particles:
                    return "Particles";
                case LE_Map.MapObject.MapObject_StartPosition:
                    return "Start\nPosition";
                case LE_Map.MapObject.MapObject_Laser:
                    return "Laser";
                case LE_Map.MapObject.MapObject_Portal:
                    return "Portal";
                case LE_Map.MapObject.MapObject_ProgressiveDoor:
                    return "Door";
                case LE_Map.MapObject.MapObject_ProgressiveSwitch:
                    return "Door\nSwitch";
                case LE_Map.MapObject.MapObject_Vegetation:
                    return "Vegetation";
                case LE_Map.MapObject.MapObject_Lava:
                    return "Lava";
                case LE_Map.MapObject.MapObject_FixedFlameThrower:
                    return "FlameThrower";
                case LE_Map.MapObject.MapObject_BonusBarrel:
                    return "Bonus\nBarrel";
                case LE_Map.MapObject.MapObject_CircularSaw:
                    return "CircularSaw";
                case LE_Map.MapObject.MapObject_ScenaricLaser:
                    return "ScenaricLaser";
                case LE_Map.MapObject.MapObject_ScriptedTurret:
                    return "ScriptedTurret";
                case LE_Map.MapObject.MapObject_SlowZone:
                    return "SlowZone";
                case LE_Map.MapObject.MapObject_Treadmill:
                    return "Treadmill";
                case LE_Map.MapObject.MapObject_AirThrower:
                    return "AirThrower";
                case LE_Map.MapObject.MapObject_AirStrikePoint:
                    return "AS_Point";
                default:
                    return "None";
            }
        }
    }
}
