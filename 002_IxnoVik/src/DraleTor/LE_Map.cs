/*
 * Holds a level's data in a form XmlSerializer can read and write: a list of editor objects of
 * many derived types, plus scene-wide lighting, shadow, bloom and wind settings. Each setting is a
 * read/write property over a field that starts with a default value. The XmlInclude and
 * XmlArrayItem attributes name the concrete LE_ classes that the serializer accepts. Objects enter
 * through AddObject, which initializes each one before naming and storing it. Update and
 * ShowCollision then walk the whole list in order, passing a per-frame update or a visibility flag
 * to every object.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using FlatRedBall.Graphics;
using IxnoVik.LevelEditor.Objects;
using DraleTor.Objects;

namespace DraleTor
{
    /// <summary>
    /// XmlSerializer only knows the declared type of a member, so a subclass or settings type that
    /// is reached through a base-typed member has to be listed here to round-trip.
    /// </summary>
    [XmlInclude(typeof(LE_Mirror))]
    [XmlInclude(typeof(LE_Turret))]
    [XmlInclude(typeof(LE_ExitGate))]
    [XmlInclude(typeof(LE_DestructibleObject))]
    [XmlInclude(typeof(LE_ParticleSystem))]
    [XmlInclude(typeof(LE_StartPosition))]
    [XmlInclude(typeof(LE_Laser))]
    [XmlInclude(typeof(LE_Portal))]
    [XmlInclude(typeof(LE_ProgressiveDoor))]
    [XmlInclude(typeof(LE_ProgressiveSwitch))]
    [XmlInclude(typeof(LE_Vegetation))]
    [XmlInclude(typeof(LE_Lava))]
    [XmlInclude(typeof(LE_HidingTurret))]
    [XmlInclude(typeof(LE_FixedFlameThrower))]
    [XmlInclude(typeof(LE_BonusBarrel))]
    [XmlInclude(typeof(LE_CircularSaw))]
    [XmlInclude(typeof(LE_SlowZone))]
    [XmlInclude(typeof(LE_AirStrikePoint))]
    [XmlInclude(typeof(LE_AirThrower))]
    [XmlInclude(typeof(SPG_BloomSettings))]
    [XmlInclude(typeof(SPG_WindSettings))]
    [XmlInclude(typeof(LE_Treadmill))]
    [XmlInclude(typeof(LE_SpawnLocation))]
    [XmlInclude(typeof(LE_Light))]
    public class LE_Map
    {
        #region Enum object MapObjects
        public enum MapObject
        {
            /// <summary>
            /// None is pinned to -1, so the first real entry, Mirror, gets 0, SpawnLocation gets 1,
            /// and so on. All later values are implicit, so inserting or reordering an entry shifts
            /// the number of every entry after it.
            /// </summary>
            MapObject_None = -1,

            MapObject_Mirror,
            MapObject_SpawnLocation,
            MapObject_ExitGate,
            MapObject_Light,
            MapObject_Turret,
            MapObject_DestructibleObject,
            MapObject_Particles,
            MapObject_StartPosition,
            MapObject_Laser,
            MapObject_Portal,

            MapObject_ProgressiveDoor,
            MapObject_ProgressiveSwitch,

            MapObject_Vegetation,
            MapObject_Lava,

            MapObject_HidingTurret,
            MapObject_FixedFlameThrower,
            MapObject_BonusBarrel,
            MapObject_CircularSaw,
            MapObject_ScenaricLaser,
            MapObject_ScriptedTurret,

            MapObject_SlowZone,
            MapObject_Treadmill,
            MapObject_AirThrower,
            MapObject_AirStrikePoint,
        };
        #endregion

        /// <summary>
        /// Owns every object placed in the map. AddObject appends to it, and Update and
        /// ShowCollision iterate it by index.
        /// </summary>
        private List<LE_GenericObject> _objectList = new List<LE_GenericObject>();

        public const float DEFAULT_FIELD_OF_VIEW = 0.35f;
        public const float DEFAULT_ASPECT_RATIO = 1.7777778f;

        // Lighting settings.
        private Vector4 _ambient = new Vector4(0.2f, 0.2f, 0.2f, 1.0f);
        private Vector4 _diffuse = new Vector4(0.8f, 0.8f, 0.8f, 1.0f);
        private Vector4 _specular = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
        /// <summary>
        /// Stored as given and not normalized here.
        /// </summary>
        private Vector3 _light_direction = new Vector3(0.1f, 0.1f, -1.0f);
        /// <summary>
        /// A map that never sets the four shadow values keeps 0.1 and 100 for the planes and the
        /// two DEFAULT_ constants for field of view and aspect ratio.
        /// </summary>
        private float _shadow_near_plane = 0.1f;
        private float _shadow_far_plane = 100.0f;
        private float _shadow_fov = DEFAULT_FIELD_OF_VIEW;
        private float _shadow_aspect_ratio = DEFAULT_ASPECT_RATIO;

        /// <summary>
        /// Starts false, so bloom is off for a new map even though _bloom_settings already holds
        /// values.
        /// </summary>
        private bool _is_bloom_enabled;
        private SPG_BloomSettings _bloom_settings = new SPG_BloomSettings(0.25f, 4, 1.25f, 1f, 1f, 1f);
        private SPG_WindSettings _wind_settings = new SPG_WindSettings();


        /// <summary>
        /// The two attribute groups together name the element types accepted in the ObjectList
        /// array. Each item is written as an element named after its class.
        /// </summary>
        [XmlArrayItem(typeof(LE_Laser)),
        XmlArrayItem(typeof(LE_Portal)),
        XmlArrayItem(typeof(LE_ProgressiveSwitch)),
        XmlArrayItem(typeof(LE_StartPosition)),
        XmlArrayItem(typeof(LE_ProgressiveDoor)),
        XmlArrayItem(typeof(LE_Lava)),
        XmlArrayItem(typeof(LE_HidingTurret)),
        XmlArrayItem(typeof(LE_AirThrower))]
        [XmlArray("ObjectList")]
        [XmlArrayItem(typeof(LE_Mirror)),
        XmlArrayItem(typeof(LE_SpawnLocation)),
        XmlArrayItem(typeof(LE_AirStrikePoint)),
        XmlArrayItem(typeof(LE_Light)),
        XmlArrayItem(typeof(LE_ExitGate)),
        XmlArrayItem(typeof(LE_Turret)),
        XmlArrayItem(typeof(LE_DestructibleObject)),
        XmlArrayItem(typeof(LE_ParticleSystem)),
        XmlArrayItem(typeof(LE_Vegetation)),
        XmlArrayItem(typeof(LE_FixedFlameThrower)),
        XmlArrayItem(typeof(LE_BonusBarrel)),
        XmlArrayItem(typeof(LE_CircularSaw)),
        XmlArrayItem(typeof(LE_ScenaricLaser)),
        XmlArrayItem(typeof(LE_ScriptedTurret)),
        XmlArrayItem(typeof(LE_SlowZone)),
        XmlArrayItem(typeof(LE_Treadmill))]
        public List<LE_GenericObject> ObjectList
        {
            get { return _objectList; }
            // Replaces the list reference outright, so code still holding the old list no longer
            // sees the map's objects.
            set { _objectList = value; }
        }

        public Vector4 Ambient
        {
            get { return _ambient; }
            set { _ambient = value; }
        }

        public Vector4 Diffuse
        {
            get { return _diffuse; }
            set { _diffuse = value; }
        }

        public Vector4 Specular
        {
            get { return _specular; }
            set { _specular = value; }
        }

        public Vector3 LightDirection
        {
            get { return _light_direction; }
            set { _light_direction = value; }
        }

        public float ShadowNearPlane
        {
            get { return _shadow_near_plane; }
            set { _shadow_near_plane = value; }
        }

        public float ShadowFarPlane
        {
            get { return _shadow_far_plane; }
            set { _shadow_far_plane = value; }
        }

        public float ShadowFieldOfView
        {
            get { return _shadow_fov; }
            set { _shadow_fov = value; }
        }

        public float ShadowAspectRatio
        {
            get { return _shadow_aspect_ratio; }
            set { _shadow_aspect_ratio = value; }
        }

        public bool IsBloomEnabled
        {
            get { return _is_bloom_enabled; }
            set { _is_bloom_enabled = value; }
        }

        public SPG_BloomSettings BloomSettings
        {
            get { return _bloom_settings; }
            set { _bloom_settings = value; }
        }

        public SPG_WindSettings WindSettings
        {
            get { return _wind_settings; }
            set { _wind_settings = value; }
        }

        /// <summary>
        /// Initialize runs first because that is where an object sets its ObjectType, as
        /// LE_ProgressiveSwitch does. The name is then derived from that type, which overwrites any
        /// name the caller set, and only after both steps is the object stored. For a new
        /// LE_ProgressiveSwitch, ObjectType becomes MapObject_ProgressiveSwitch and Name becomes
        /// GetTypeStr of that value.
        /// </summary>
        public void AddObject(LE_GenericObject mapObject)
        {
            mapObject.Initialize();
            mapObject.Name = LE_GenericObject.GetTypeStr(mapObject.ObjectType);
            _objectList.Add(mapObject);
        }

        /// <summary>
        /// Forwards one update to each object in list order; an empty list does nothing.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < _objectList.Count; ++i)
            {
                _objectList[i].Update();
            }
        }

        /// <summary>
        /// Relies on each object already having the selection polygon that its Initialize creates.
        /// </summary>
        public void ShowCollision(bool visible)
        {
            for (int i = 0; i < _objectList.Count; ++i)
            {
                _objectList[i].SelectionCollision.Visible = visible;
            }
        }
    }
}
