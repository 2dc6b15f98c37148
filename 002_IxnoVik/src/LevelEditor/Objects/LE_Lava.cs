/*
 * Editor object that describes a lava surface: scale, per-axis wave height and speed, wave
 * frequencies, scroll velocities for the lava texture and two distortion wave textures, texture
 * tiling, and the names of the model and textures. Full vectors and names serialize to XML, while
 * per-component float accessors are XmlIgnore so each value is written once but can still be
 * edited one axis at a time. Initialize registers a lava drawable and a hidden red selection
 * rectangle, then SetValue loads the three textures from Textures/Lava and pushes every parameter;
 * Update copies transform and parameters to the drawable each frame. Build creates the drawable
 * the same way and then calls UpdateStaticValue; Destroy hands it back to RenderManager.
 */
using DraleTor;
using IxnoVik.GraphicEngine;

using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using NorroLor;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;

namespace IxnoVik.LevelEditor.Objects
{
    /// <summary>
    /// _position, _rotation, _name, _object_type and _selection_collision are used here without
    /// being declared, so they come from LE_GenericObject.
    /// </summary>
    public class LE_Lava : DraleTor.Objects.LE_GenericObject
    {
        #region Attributs

        /// <summary>
        /// Copied axis by axis to the drawable in Update.
        /// </summary>
        private Vector3 _scale;

        /// <summary>
        /// Both wave vectors start at zero from Reset.
        /// </summary>
        private Vector3 _wave_height;
        private Vector3 _wave_speed;

        /// <summary>
        /// Serialized directly as floats, with no component accessors.
        /// </summary>
        private float _wave_frequencyX;
        private float _wave_frequencyY;

        /// <summary>
        /// Scroll velocity of the main texture, zero after Reset; the two distortion waves default
        /// to opposite diagonals, (1,-1) and (-1,1).
        /// </summary>
        private Vector2 _lava_velocity;
        private Vector2 _distord_wave1_velocity;
        private Vector2 _distord_wave2_velocity;

        /// <summary>
        /// Tiling factor of the lava textures, (1,1) after Reset.
        /// </summary>
        private Vector2 _texture_scale;

        /// <summary>
        /// Passed to RenderManager.AddLava; the constructor sets it and Reset does not touch it, so
        /// it survives a reset.
        /// </summary>
        private string _model_name;
        private string _texture_name;
        /// <summary>
        /// File names under Textures/Lava, read only by SetValue and Build; both wave names default
        /// to wave0.
        /// </summary>
        private string _wave1_texture_name;
        private string _wave2_texture_name;

        [XmlIgnore]
        private SPG_LavaDrawableBatch _lava;

        #endregion

        #region Properties

        /// <summary>
        /// The whole vector is what gets serialized.
        /// </summary>
        public Vector3 Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        [XmlIgnore]
        public float ScaleX
        {
            get { return _scale.X; }
            set { _scale.X = value; }
        }
        [XmlIgnore]
        public float ScaleY
        {
            get { return _scale.Y; }
            set { _scale.Y = value; }
        }
        [XmlIgnore]
        public float ScaleZ
        {
            get { return _scale.Z; }
            set { _scale.Z = value; }
        }

        /// <summary>
        /// Serialized as a whole vector, like Scale.
        /// </summary>
        public Vector3 WaveHeight
        {
            get { return _wave_height; }
            set { _wave_height = value; }
        }
        [XmlIgnore]
        public float WaveHeightX
        {
            get { return _wave_height.X; }
            set { _wave_height.X = value; }
        }
        [XmlIgnore]
        public float WaveHeightY
        {
            get { return _wave_height.Y; }
            set { _wave_height.Y = value; }
        }
        [XmlIgnore]
        public float WaveHeightZ
        {
            get { return _wave_height.Z; }
            set { _wave_height.Z = value; }
        }
        /// <summary>
        /// Serialized as a whole vector, like Scale.
        /// </summary>
        public Vector3 WaveSpeed
        {
            get { return _wave_speed; }
            set { _wave_speed = value; }
        }
        [XmlIgnore]
        public float WaveSpeedX
        {
            get { return _wave_speed.X; }
            set { _wave_speed.X = value; }
        }
        [XmlIgnore]
        public float WaveSpeedY
        {
            get { return _wave_speed.Y; }
            set { _wave_speed.Y = value; }
        }
        [XmlIgnore]
        public float WaveSpeedZ
        {
            get { return _wave_speed.Z; }
            set { _wave_speed.Z = value; }
        }

        public float WaveFrequencyX
        {
            get { return _wave_frequencyX; }
            set { _wave_frequencyX = value; }
        }
        public float WaveFrequencyY
        {
            get { return _wave_frequencyY; }
            set { _wave_frequencyY = value; }
        }

        /// <summary>
        /// Serialized as a whole vector; the X and Y accessors write into the field.
        /// </summary>
        public Vector2 LavaVelocity
        {
            get { return _lava_velocity; }
            set { _lava_velocity = value; }
        }
        [XmlIgnore]
        public float LavaVelocityX
        {
            get { return _lava_velocity.X; }
            set { _lava_velocity.X = value; }
        }
        [XmlIgnore]
        public float LavaVelocityY
        {
            get { return _lava_velocity.Y; }
            set { _lava_velocity.Y = value; }
        }
        public Vector2 DistordWave1Velocity
        {
            get { return _distord_wave1_velocity; }
            set { _distord_wave1_velocity = value; }
        }
        [XmlIgnore]
        public float DistordWave1VelocityX
        {
            get { return _distord_wave1_velocity.X; }
            set { _distord_wave1_velocity.X = value; }
        }
        [XmlIgnore]
        public float DistordWave1VelocityY
        {
            get { return _distord_wave1_velocity.Y; }
            set { _distord_wave1_velocity.Y = value; }
        }
        public Vector2 DistordWave2Velocity
        {
            get { return _distord_wave2_velocity; }
            set { _distord_wave2_velocity = value; }
        }
        [XmlIgnore]
        public float DistordWave2VelocityX
        {
            get { return _distord_wave2_velocity.X; }
            set { _distord_wave2_velocity.X = value; }
        }
        [XmlIgnore]
        public float DistordWave2VelocityY
        {
            get { return _distord_wave2_velocity.Y; }
            set { _distord_wave2_velocity.Y = value; }
        }

        public Vector2 TextureScale
        {
            get { return _texture_scale; }
            set { _texture_scale = value; }
        }
        [XmlIgnore]
        public float TextureScaleX
        {
            get { return _texture_scale.X; }
            set { _texture_scale.X = value; }
        }
        [XmlIgnore]
        public float TextureScaleY
        {
            get { return _texture_scale.Y; }
            set { _texture_scale.Y = value; }
        }

        /// <summary>
        /// Read only by Initialize and Build, so changing it afterwards does not rebuild the
        /// drawable.
        /// </summary>
        public string ModelName
        {
            get { return _model_name; }
            set { _model_name = value; }
        }
        /// <summary>
        /// A new name takes effect only on the next SetValue or Build; UpdateTexture takes an
        /// already loaded texture instead.
        /// </summary>
        public string TextureName
        {
            get { return _texture_name; }
            set { _texture_name = value; }
        }
        public string Wave1TextureName
        {
            get { return _wave1_texture_name; }
            set { _wave1_texture_name = value; }
        }
        public string Wave2TextureName
        {
            get { return _wave2_texture_name; }
            set { _wave2_texture_name = value; }
        }

        #endregion

        public LE_Lava()
        {
            // Set before Reset because Reset does not assign the model name.
            _model_name = "grid"; // Default model
            this.Reset();
            
        }

        /// <summary>
        /// Reset all the datas
        /// </summary>
        public void Reset()
        {
			// Also returns the inherited position and rotation to the origin; the drawable is
			// untouched, and Update pushes the reset values to it on the next frame.
			_scale = Vector3.One;
            _position = new Vector3(0.0f, 0.0f, 0.0f);
            _rotation = Vector3.Zero;
            _texture_scale = new Vector2(1.0f, 1.0f);
            _distord_wave1_velocity = new Vector2(1.0f, -1.0f);
            _distord_wave2_velocity = new Vector2(-1.0f, 1.0f);
            _lava_velocity = new Vector2(0.0f, 0.0f);
            _wave_height = Vector3.Zero;
            _wave_speed = Vector3.Zero;
            _wave_frequencyX = 0.0f;
            _wave_frequencyY = 0.0f;
            _texture_name = "Lava_Texture";
            _wave1_texture_name = "wave0";
            _wave2_texture_name = "wave0";
        }

        /// <summary>
        /// Initialize the LE_Lava (load the material)
        /// </summary>
        public override void Initialize()
        {
            // The name and type tag identify the object in the map; the 1x1 polygon is the editor
            // selection shape, red and hidden.
            _name = "Lava";
            _object_type = LE_Map.MapObject.MapObject_Lava;
            // Created before SetValue because SetValue dereferences _lava.
            _lava = RenderManager.Instance.AddLava(_model_name, _position, _rotation, _scale);
			_selection_collision = Polygon.CreateRectangle(1.0f, 1.0f);
			ShapeManager.AddPolygon(_selection_collision);

            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;

            this.SetValue();
        }
        /// <summary>
        /// Sets all the correct values
        /// </summary>
        public void SetValue()
        {
            // Load textures
            Texture2D t0 = RenderManager.Instance.Content.Load<Texture2D>("Textures/Lava/" + _texture_name);
            Texture2D t1 = RenderManager.Instance.Content.Load<Texture2D>("Textures/Lava/" + _wave1_texture_name);
            Texture2D t2 = RenderManager.Instance.Content.Load<Texture2D>("Textures/Lava/" + _wave2_texture_name);
            // Passes all three slots at once; when both wave names match, ContentManager returns
            // the same cached asset for both.
            _lava.UpdateTextures(t0, t1, t2);

            _lava.TextureScale = _texture_scale;
            _lava.LavaVelocity = _lava_velocity;
            _lava.DistordWave1Velocity = _distord_wave1_velocity;
            _lava.DistordWave2Velocity = _distord_wave2_velocity;
            _lava.WaveHeight = _wave_height;
            _lava.WaveSpeed = _wave_speed;
            _lava.WaveFrequencyX = _wave_frequencyX;
            _lava.WaveFrequencyY = _wave_frequencyY;
        }

        /// <summary>
        /// Update the position and all the elements of the LE_Lava
        /// </summary>
        public override void Update()
        {
            // Copies the transform every frame so edits show at once; the selection polygon
            // follows position and Z rotation only, and stays 1x1 whatever the scale.
            if (_lava != null)
            {
                _lava.Scale_X = _scale.X;
                _lava.Scale_Y = _scale.Y;
                _lava.Scale_Z = _scale.Z;
                _lava.Position = _position;
                _lava.RotationX = _rotation.X;
                _lava.RotationY = _rotation.Y;
                _lava.RotationZ = _rotation.Z;
            }

            if (_selection_collision != null)
            {
                _selection_collision.Position = _position;
                _selection_collision.RotationZ = _rotation.Z;
            }

            // Parameters are pushed again every frame, but textures are not; they change only
            // through SetValue or the UpdateTexture methods.
            if (_lava != null) // Update only specifics fields
            {
                _lava.TextureScale = _texture_scale;
                _lava.DistordWave2Velocity = _distord_wave2_velocity;
                _lava.DistordWave1Velocity = _distord_wave1_velocity;
                _lava.LavaVelocity = _lava_velocity;
                _lava.WaveFrequencyY = _wave_frequencyY;
                _lava.WaveFrequencyX = _wave_frequencyX;
                _lava.WaveSpeed = _wave_speed;
                _lava.WaveHeight = _wave_height;
            }

        }

        /// <summary>
        /// Each of these three sets one slot and passes null for the other two; they do nothing
        /// before the drawable exists.
        /// </summary>
        public void UpdateTexture(Texture2D texture)
        {
            if (_lava != null)
            {
                _lava.UpdateTextures(texture, null, null);
            }
        }
        public void UpdateWave1Texture(Texture2D wave1)
        {
            if (_lava != null)
            {
                _lava.UpdateTextures(null, wave1, null);
            }
        }
        public void UpdateWave2Texture(Texture2D wave2)
        {
            if (_lava != null)
            {
                _lava.UpdateTextures(null, null, wave2);
            }
        }

        /// <summary>
        /// Build the lava
        /// </summary>
        public void Build()
        {
            // Creates the drawable without a name, type or selection polygon, applies textures and
            // parameters as SetValue does, then calls UpdateStaticValue, which Initialize does not
            // call.
            _lava = RenderManager.Instance.AddLava(_model_name, this.Position, this.Rotation, this.Scale);
            Texture2D t0 = RenderManager.Instance.Content.Load<Texture2D>("Textures/Lava/" + _texture_name);
            Texture2D t1 = RenderManager.Instance.Content.Load<Texture2D>("Textures/Lava/" + _wave1_texture_name);
            Texture2D t2 = RenderManager.Instance.Content.Load<Texture2D>("Textures/Lava/" + _wave2_texture_name);
            _lava.UpdateTextures(t0, t1, t2);

            _lava.TextureScale = _texture_scale;
            _lava.LavaVelocity = _lava_velocity;
            _lava.DistordWave1Velocity = _distord_wave1_velocity;
            _lava.DistordWave2Velocity = _distord_wave2_velocity;
            _lava.WaveHeight = _wave_height;
            _lava.WaveSpeed = _wave_speed;
            _lava.WaveFrequencyX = _wave_frequencyX;
            _lava.WaveFrequencyY = _wave_frequencyY;

            _lava.UpdateStaticValue();
        }

        public override void Destroy()
        {
            // Hands the drawable back to RenderManager.
            RenderManager.Instance.RemoveLava(_lava);
        }
    }
}
