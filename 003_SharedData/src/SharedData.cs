/*
 * Defines the particle system's shared data: content readers that rebuild a Curve, particle
 * settings and a particle descriptor from a binary content stream, plus the settings classes and
 * the per-corner vertex layout. ParticleReader reads a list of SPG_ParticleSettings through
 * ReadObject, and ParticleSettingsReader fills each settings object field by field, its Effect
 * first. After loading, SPG_ParticleDescriptor.Allocate must run before drawing: it builds each
 * setting's quad index buffer and sets the effect's ViewportScale. UpdateParameters then pushes
 * the current settings and a texture into that same effect, so each setting's ParticleEffect must
 * be set before either call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
namespace SharedData
{
    /// <summary>
    /// Rebuilds a Curve from the stream: two int32 loop types, an int32 key count, then five values
    /// per key.
    /// </summary>
    public class CurveReader : ContentTypeReader<Curve>
    {

        protected override Curve Read(
            ContentReader input, Curve existingInstance)
        {
            // A fresh Curve is built on every call, so any instance passed in is not reused.
            existingInstance = new Curve();
            if (existingInstance == null)
            {
                existingInstance = new Curve();
            }

            // Loop types are stored as int32 and cast straight to CurveLoopType, so the reader
            // must consume them in the same order they were written: PreLoop, then PostLoop.
            existingInstance.PreLoop = (CurveLoopType)input.ReadInt32();
            existingInstance.PostLoop = (CurveLoopType)input.ReadInt32();

            // A count of zero or less skips the loop and yields a curve with no keys. With a count
            // of 2, the loop reads 2 × (4 floats + 1 int32) = 40 bytes after the 12-byte header.
            int count = input.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                float position = input.ReadSingle();
                float value = input.ReadSingle();
                float tangentIn = input.ReadSingle();
                float tangentOut = input.ReadSingle();
                // Continuity is read last for each key, after position, value and both tangents,
                // and is cast from int32 without a range check.
                CurveContinuity continuity = (CurveContinuity)input.ReadInt32();
                existingInstance.Keys.Add(new CurveKey(
                    position, value, tangentIn, tangentOut, continuity));
            }

            return existingInstance;
        }
    }
    /// <summary>
    /// Holds one named particle effect as a list of settings, one per layer, which are allocated
    /// together against a graphics device.
    /// </summary>
    public class SPG_ParticleDescriptor
    {
        
        /// <summary>
        /// Null after construction; AddSetting and Allocate throw NullReferenceException until
        /// SettingsList is assigned, which ParticleReader does before adding entries.
        /// </summary>
        private List<SPG_ParticleSettings> _settings_list;
        [XmlIgnore]
        private string _name;

        public List<SPG_ParticleSettings> SettingsList
        {
            get { return _settings_list; }
            set { _settings_list = value; }
        }

        /// <summary>
        /// Excluded from content serialization and never set by ParticleReader, so a loaded
        /// descriptor has a null Name until code assigns one.
        /// </summary>
        [ContentSerializerIgnore]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public SPG_ParticleDescriptor()
        {
            _settings_list = null;
            _name = null;
        }

        /// <summary>
        /// Appends without checking for null or duplicates; the same settings object added twice is
        /// allocated twice.
        /// </summary>
        public void AddSetting(SPG_ParticleSettings settings)
        {
            _settings_list.Add(settings);
        }

        /// <summary>
        /// Each setting must already carry an Effect that defines a ViewportScale parameter. For a
        /// 16:9 viewport the aspect ratio is about 1.778, giving a scale of (0.281, -0.5).
        /// </summary>
        public void Allocate(GraphicsDevice device)
        {
            for (int i = 0; i < _settings_list.Count; i++)
            {

                // Builds the setting's index buffer from its current MaxParticles before the
                // effect parameter is written.
                _settings_list[i].Allocate(device);
                _settings_list[i].ParticleEffect.Parameters["ViewportScale"].SetValue(new Vector2(0.5f / device.Viewport.AspectRatio, -0.5f));
            }
        }
    }


    /// <summary>
    /// Plain data for one particle layer: spawn, motion, color, size and emitter-shape values with
    /// the defaults set in the constructor, exposed as properties for serialization and editing.
    /// </summary>
    public class SPG_BaseParticleSettings
    {
        /// <summary>
        /// Stored and read as int32, so member order fixes the stored numbers: None 0, Cube 1,
        /// Sphere 2, Triangle 3, Diskus 4; reordering changes what existing data means.
        /// </summary>
        public enum ParticleEmitterType
        {
            None,
            Cube,
            Sphere,
            Triangle,
            Diskus
        }

        protected string _texture_name;

        protected float _lifetime;
        protected int _max_particles;
        protected float _duration;
        protected float _duration_randomness;

        protected Vector3 _emitter_position;

        protected int _emitter_nb_particle_per_sec;

        protected float _min_horizontal_direction;
        protected float _max_horizontal_direction;
        protected float _min_vertical_direction;
        protected float _max_vertical_direction;
        protected float _min_depth_direction;
        protected float _max_depth_direction;
        protected Vector3 _gravity;
        protected float _gravity_sensitivity;
        protected float _end_velocity;
        protected Color _min_color;
        protected Color _max_color;

        protected float _min_rotate_speed;
        protected float _max_rotate_speed;
        protected float _min_start_size;
        protected float _max_start_size;
        protected float _min_end_size;
        protected float _max_end_size;
        /// <summary>
        /// Kept as a raw int and read as int32; nothing in this code maps it to a GraphicsDevice
        /// blend state.
        /// </summary>
        protected int _blend_state;

        protected Vector3 _initial_position;

        protected float _min_velocity;

        protected float _max_velocity;

        /// <summary>
        /// The cube, disk and triangle fields below are all stored and read whatever EmitterType
        /// holds.
        /// </summary>
        protected ParticleEmitterType _emitter_type;
        protected Vector3 _min_cube_postion;
        protected Vector3 _max_cube_postion;
        protected Vector3 _diskus_axis;
        protected float _radius;
        protected Vector3 _triangle_point1;
        protected Vector3 _triangle_point2;
        protected Vector3 _triangle_point3;


        protected bool _use_emitter;

        protected float _emitter_velocity_sensitivity;
        protected float _emitter_velocity;

        public string TextureName
        {
            get { return _texture_name; }
            set { _texture_name = value; }
        }

        public float Lifetime
        {
            get { return _lifetime; }
            set { _lifetime = value; }
        }
        public int MaxParticles
        {
            get { return _max_particles; }
            set { _max_particles = value; }
        }
        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }
        public float DurationRandomness
        {
            get { return _duration_randomness; }
            set { _duration_randomness = value; }
        }
        public Vector3 EmitterPosition
        {
            get { return _emitter_position; }
            set { _emitter_position = value; }
        }

        /// <summary>
        /// Writes straight into the X component of the _emitter_position field, which works because
        /// it is a field, not a property copy. The attribute keeps only EmitterPosition in the
        /// serialized content.
        /// </summary>
        [ContentSerializerIgnore]
        public float EmitterPositionX
        {
            get { return _emitter_position.X; }
            set { _emitter_position.X = value; }
        }

        [ContentSerializerIgnore]        
        public float EmitterPositionY
        {
            get { return _emitter_position.Y; }
            set { _emitter_position.Y = value; }
        }


        [ContentSerializerIgnore]
        public float EmitterPositionZ
        {
            get { return _emitter_position.Z; }
            set { _emitter_position.Z = value; }
        }


        public int EmitterNbParticlePerSec
        {
            get { return _emitter_nb_particle_per_sec; }
            set { _emitter_nb_particle_per_sec = value; }
        }



        public float MinHorizontalDirection
        {
            get { return _min_horizontal_direction; }
            set { _min_horizontal_direction = value; }
        }
        public float MaxHorizontalDirection
        {
            get { return _max_horizontal_direction; }
            set { _max_horizontal_direction = value; }
        }

        public float MinVerticalDirection
        {
            get { return _min_vertical_direction; }
            set { _min_vertical_direction = value; }
        }
        public float MaxVerticalDirection
        {
            get { return _max_vertical_direction; }
            set { _max_vertical_direction = value; }
        }

        public float MinDepthDirection
        {
            get { return _min_depth_direction; }
            set { _min_depth_direction = value; }
        }
        public float MaxDepthDirection
        {
            get { return _max_depth_direction; }
            set { _max_depth_direction = value; }
        }


        public Vector3 Gravity
        {
            get { return _gravity; }
            set { _gravity = value; }
        }

         public float GravitySensitivity
        {
            get { return _gravity_sensitivity; }
            set { _gravity_sensitivity = value; }
        }


        public float EndVelocity
        {
            get { return _end_velocity; }
            set { _end_velocity = value; }
        }
        /// <summary>
        /// Ignored by the content serializer; the color travels through XML_MinColor as four bytes
        /// instead.
        /// </summary>
        [ContentSerializerIgnore]
        public Color MinColor
        {
            get { return _min_color; }
            set { _min_color = value; }
        }
        [ContentSerializerIgnore]
        public Color MaxColor
        {
            get { return _max_color; }
            set { _max_color = value; }
        }

        /// <summary>
        /// The getter returns a new array each time, so changing its bytes does not change the
        /// color. Default (118, 155, 254, 255) comes out as [118, 155, 254, 255].
        /// </summary>
        public byte[] XML_MinColor
        {
            get 
            {
                byte[] _color = new byte[4];
                _color[0]=_min_color.R;
                _color[1]=_min_color.G;
                _color[2]=_min_color.B;
                _color[3]=_min_color.A;
             
                return _color;

            }
            // Reads the first four bytes as R, G, B, A. Extra bytes are ignored, an array shorter
            // than four throws IndexOutOfRangeException, and null throws NullReferenceException.
            set 
            {

                byte[] _color = value;
                _min_color.R=_color[0];
                _min_color.G=_color[1];
                _min_color.B=_color[2];
                _min_color.A=_color[3];
            }
        }


        /// <summary>
        /// Mirrors XML_MinColor for the maximum color, with the same byte order and the same length
        /// rules.
        /// </summary>
        public byte[] XML_MaxColor
        {
            get
            {
                byte[] _color = new byte[4];
                _color[0] = _max_color.R;
                _color[1] = _max_color.G;
                _color[2] = _max_color.B;
                _color[3] = _max_color.A;

                return _color;

            }
            set
            {

                byte[] _color = value;
                _max_color.R = _color[0];
                _max_color.G = _color[1];
                _max_color.B = _color[2];
                _max_color.A = _color[3];
            }
        }
        public float MinRotateSpeed
        {
            get { return _min_rotate_speed; }
            set { _min_rotate_speed = value; }
        }
        public float MaxRotateSpeed
        {
            get { return _max_rotate_speed; }
            set { _max_rotate_speed = value; }
        }

        public float MinStartSize
        {
            get { return _min_start_size; }
            set { _min_start_size = value; }
        }
        public float MaxStartSize
        {
            get { return _max_start_size; }
            set { _max_start_size = value; }
        }
        public float MinEndSize
        {
            get { return _min_end_size; }
            set { _min_end_size = value; }
        }
        public float MaxEndSize
        {
            get { return _max_end_size; }
            set { _max_end_size = value; }
        }

        public int BlendState
        {
            get { return _blend_state; }
            set { _blend_state = value; }
        }
        public Vector3 InitialPosition
        {
            get { return _initial_position; }
            set { _initial_position = value; }
        }

        [ContentSerializerIgnore]
        public float InitialPositionX
        {
            get { return _initial_position.X; }
            set { _initial_position.X = value; }
        }

        [ContentSerializerIgnore]
        public float InitialPositionY
        {
            get { return _initial_position.Y; }
            set { _initial_position.Y = value; }
        }

        [ContentSerializerIgnore]
        public float InitialPositionZ
        {
            get { return _initial_position.Z; }
            set { _initial_position.Z = value; }
        }

        public float MinVelocity
        {
            get { return _min_velocity; }
            set { _min_velocity = value; }
        }

        public float MaxVelocity
        {
            get { return _max_velocity; }
            set { _max_velocity = value; }
        }

        public ParticleEmitterType EmitterType
        {
            get { return _emitter_type; }
            set { _emitter_type = value; }
        }

        public Vector3 MinCubePosition
        {
            get { return _min_cube_postion; }
            set { _min_cube_postion = value; }
        }

        public Vector3 MaxCubePosition
        {
            get { return _max_cube_postion; }
            set { _max_cube_postion = value; }
        }

        public Vector3 DiskusAxis
        {
            get { return _diskus_axis; }
            set { _diskus_axis = value; }
        }

        public float Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        public Vector3 TrianglePoint1
        {
            get { return _triangle_point1; }
            set { _triangle_point1 = value; }
        }

        public Vector3 TrianglePoint2
        {
            get { return _triangle_point2; }
            set { _triangle_point2 = value; }
        }

        public Vector3 TrianglePoint3
        {
            get { return _triangle_point3; }
            set { _triangle_point3 = value; }
        }

        public bool UseEmitter
        {
            get { return _use_emitter; }
            set { _use_emitter = value; }
        }

        public float EmitterVelocitySensitivity
        {
            get { return _emitter_velocity_sensitivity; }
            set { _emitter_velocity_sensitivity = value; }
        }

        public float EmitterVelocity
        {
            get { return _emitter_velocity; }
            set { _emitter_velocity = value; }
        }

        protected float _min_emitter_horizontal_direction;
        protected float _max_emitter_horizontal_direction;

        protected float _min_emitter_vertical_direction;
        protected float _max_emitter_vertical_direction;

        protected float _min_emitter_depth_direction;
        protected float _max_emitter_depth_direction;

        public float MinEmitterHorizontalDirection
        {
            get { return _min_emitter_horizontal_direction; }
            set { _min_emitter_horizontal_direction = value; }
        }
        public float MaxEmitterHorizontalDirection
        {
            get { return _max_emitter_horizontal_direction; }
            set { _max_emitter_horizontal_direction = value; }
        }

        public float MinEmitterVerticalDirection
        {
            get { return _min_emitter_vertical_direction; }
            set { _min_emitter_vertical_direction = value; }
        }
        public float MaxEmitterVerticalDirection
        {
            get { return _max_emitter_vertical_direction; }
            set { _max_emitter_vertical_direction = value; }
        }

        public float MinEmitterDepthDirection
        {
            get { return _min_emitter_depth_direction; }
            set { _min_emitter_depth_direction = value; }
        }
        public float MaxEmitterDepthDirection
        {
            get { return _max_emitter_depth_direction; }
            set { _max_emitter_depth_direction = value; }
        }

        protected bool _force_to_center;

        public bool ForceToCenter
        {
            get { return _force_to_center; }
            set { _force_to_center = value; }
        }

        /// <summary>
        /// Never read by ParticleSettingsReader and not set in the constructor, so it stays at the
        /// zero vector until code sets it.
        /// </summary>
        [ContentSerializerIgnore]
        protected Vector3 _emitter_direction;

        [ContentSerializerIgnore]
        public Vector3 EmitterDirection
        {
            get { return _emitter_direction; }
            set { _emitter_direction = value; }
        }
        [ContentSerializerIgnore]
        public float EmitterDirectionX
        {
            get { return _emitter_direction.X; }
            set { _emitter_direction.X = value; }
        }
        [ContentSerializerIgnore]
        public float EmitterDirectionY
        {
            get { return _emitter_direction.Y; }
            set { _emitter_direction.Y = value; }
        }
        [ContentSerializerIgnore]
        public float EmitterDirectionZ
        {
            get { return _emitter_direction.Z; }
            set { _emitter_direction.Z = value; }
        }

        /// <summary>
        /// Baseline values for a fresh instance. SPG_ParticleSettings.InitializeSettingsDefault
        /// overwrites most of them with a different preset, for example MaxParticles 100 here
        /// against 1000 there.
        /// </summary>
        public SPG_BaseParticleSettings()
        {
            _texture_name = null;

            // With 100 particles, SPG_ParticleSettings.Allocate builds 600 indices over 400
            // vertices.
            _max_particles = 100;
            _lifetime = -0.1f;

            _duration = 1;
            _duration_randomness = 0;


            _min_horizontal_direction = 0;
            _max_horizontal_direction = 0;

            _min_vertical_direction = 0;
            _max_vertical_direction = 0;

            _min_depth_direction = 0;
            _max_depth_direction = 0;

            _gravity = Vector3.Zero;
            _end_velocity = 1;
            // Min and max colors differ, giving particles a range to pick from rather than a
            // single color.
            _min_color = new Color(118, 155, 254, 255);
            _max_color = new Color(61, 114, 254, 255);


            _min_rotate_speed = 0;
            _max_rotate_speed = 0;

            _min_start_size = 1;
            _max_start_size = 1;
            _min_end_size = 1;
            _max_end_size = 1;

            _initial_position = Vector3.Zero;

            _min_velocity = 0;
            _max_velocity = 0;

            _use_emitter = false;
            _emitter_position = Vector3.Zero;
            _emitter_velocity_sensitivity = 1.0f;
            _emitter_velocity = 0;
            _emitter_nb_particle_per_sec = 200;
            _emitter_type = ParticleEmitterType.None;
            
            _min_cube_postion = Vector3.Zero;
            _max_cube_postion = Vector3.Zero;

            // The disk axis defaults to the unit X axis rather than zero, so the axis vector is
            // not zero-length by default.
            _diskus_axis = Vector3.UnitX;
            _radius = 0;

            _triangle_point1 = Vector3.Zero;
            _triangle_point2 = Vector3.Zero;
            _triangle_point3 = Vector3.Zero;

            _gravity_sensitivity = 0;


            _blend_state = 0;

            _min_emitter_horizontal_direction=0;
            _max_emitter_horizontal_direction=0;

            _min_emitter_vertical_direction=0;
            _max_emitter_vertical_direction=0;

            _min_emitter_depth_direction=0;
            _max_emitter_depth_direction=0;

            // _emitter_direction is not assigned here and keeps its zero default.
            _force_to_center=false;


        }
    }

    /// <summary>
    /// Adds the GPU-side objects for one layer: the Effect that receives parameters and the quad
    /// index buffer built by Allocate.
    /// </summary>
    public class SPG_ParticleSettings : SPG_BaseParticleSettings
    {

        protected Effect _particle_effect;


        [XmlIgnore]
        [ContentSerializerIgnore]
        public Effect ParticleEffect
        {
            get { return _particle_effect; }
            set { _particle_effect = value; }
        }
        /// <summary>
        /// Null until Allocate runs; the public property has no setter, so only Allocate replaces
        /// it.
        /// </summary>
        private IndexBuffer _index_buffer;


        [XmlIgnore]
        [ContentSerializerIgnore]
        public IndexBuffer IndexBuffer
        {
            get { return _index_buffer; }
        }

        public SPG_ParticleSettings()
            : base()
        {
            _particle_effect = null;

        }

        /// <summary>
        /// Builds six indices per particle, two triangles (0,1,2) and (0,2,3) over that particle's
        /// four corner vertices. For particle i = 2, vertices 8 to 11 give indices 8,9,10,8,10,11
        /// at positions 12 to 17.
        /// </summary>
        public void Allocate(GraphicsDevice device)
        {
            // Sized from MaxParticles at call time; if MaxParticles changes later, the buffer
            // keeps its old size until Allocate runs again.
            ushort[] indices = new ushort[_max_particles * 6];

            for (int i = 0; i < _max_particles; i++)
            {
                // Indices are 16-bit, so the highest vertex index, MaxParticles × 4 − 1, stays in
                // range only while MaxParticles is at most 16384.
                indices[i * 6 + 0] = (ushort)(i * 4 + 0);
                indices[i * 6 + 1] = (ushort)(i * 4 + 1);
                indices[i * 6 + 2] = (ushort)(i * 4 + 2);

                indices[i * 6 + 3] = (ushort)(i * 4 + 0);
                indices[i * 6 + 4] = (ushort)(i * 4 + 2);
                indices[i * 6 + 5] = (ushort)(i * 4 + 3);
            }

            // WriteOnly lets the device keep the data in GPU memory; the whole array is uploaded
            // once with SetData.
            _index_buffer = new IndexBuffer(device, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
            _index_buffer.SetData(indices);
        }


        /// <summary>
        /// Resets this layer to a fixed preset. It leaves ForceToCenter, EmitterDirection, the
        /// Effect and the existing index buffer untouched, so Allocate is needed for the new
        /// MaxParticles of 1000 to take effect.
        /// </summary>
        public void InitializeSettingsDefault()
        {

        _texture_name = "default.png";

        _max_particles = 1000;

            _duration = 2;
            _lifetime = -0.1f;
            _duration_randomness = 0;


            _min_horizontal_direction = 0;
            _max_horizontal_direction = 0;

            _min_vertical_direction = 0;
            _max_vertical_direction = 0.0f;

            _min_depth_direction = 0;
            _max_depth_direction = 0;

            // Gravity points along +Z, unlike the zero gravity set by the base constructor.
            _gravity = new Vector3(0, 0, 10.0f);
            _end_velocity = 0.0f;
            _gravity_sensitivity = 0;

            _min_color = Color.Cyan;
            _max_color = Color.Yellow;

            _min_rotate_speed = -0.5f;
            _max_rotate_speed = 0.5f;


            _min_start_size = 1;
            _max_start_size = 1;
            _min_end_size = 1;
            _max_end_size = 1;




            _initial_position = Vector3.Zero;
            _min_velocity = 0;
            _max_velocity = 0;

            _blend_state = 0;


            _use_emitter = false;

            _emitter_nb_particle_per_sec = 50;
            _emitter_position = Vector3.Zero;
            _emitter_velocity_sensitivity = 1.0f;
            _emitter_velocity = 0;
            _emitter_type = ParticleEmitterType.None;

            _min_cube_postion = Vector3.Zero;
            _max_cube_postion = Vector3.Zero;

            _diskus_axis = Vector3.UnitX;
            _radius = 0;

            _triangle_point1 = Vector3.Zero;
            _triangle_point2 = Vector3.Zero;
            _triangle_point3 = Vector3.Zero;



            _min_emitter_horizontal_direction = 0;
            _max_emitter_horizontal_direction = 0;

            _min_emitter_vertical_direction = 0;
            _max_emitter_vertical_direction = 0;

            _min_emitter_depth_direction = 0;
            _max_emitter_depth_direction = 0;


        }

        /// <summary>
        /// Flips UseEmitter; calling it twice restores the original state.
        /// </summary>
        public void ChangeEmitterState()
        {
            _use_emitter = !_use_emitter;
        }

        /// <summary>
        /// Copies the current values into the Effect, so edits to these settings reach the GPU only
        /// after this call. It requires a non-null Effect that defines every named parameter.
        /// Lifetime, velocity and emitter fields are not sent here.
        /// </summary>
        public void UpdateParameters(Texture2D texture)
        {
            _particle_effect.Parameters["Duration"].SetValue(_duration);
            _particle_effect.Parameters["DurationRandomness"].SetValue(_duration_randomness);
            _particle_effect.Parameters["Gravity"].SetValue(_gravity);
            _particle_effect.Parameters["EndVelocity"].SetValue(_end_velocity);
            // ToVector4 scales bytes to 0..1: (118, 155, 254, 255) becomes about (0.463, 0.608,
            // 0.996, 1.0).
            _particle_effect.Parameters["MinColor"].SetValue(_min_color.ToVector4());
            _particle_effect.Parameters["MaxColor"].SetValue(_max_color.ToVector4());

            // Each min/max pair is packed into one Vector2 with X as the minimum and Y as the
            // maximum.
            _particle_effect.Parameters["RotateSpeed"].SetValue(new Vector2(MinRotateSpeed, MaxRotateSpeed));
            _particle_effect.Parameters["StartSize"].SetValue(new Vector2(MinStartSize, MaxStartSize));
            _particle_effect.Parameters["EndSize"].SetValue(new Vector2(MinEndSize, MaxEndSize));


            _particle_effect.Parameters["Texture"].SetValue(texture);

        }

    }




    /// <summary>
    /// Fills a new settings object field by field in a fixed order that must match the written
    /// content exactly; one missing or extra read shifts every later value.
    /// </summary>
    public class ParticleSettingsReader : ContentTypeReader<SPG_ParticleSettings>
    {

        protected override SPG_ParticleSettings Read(
            ContentReader input, SPG_ParticleSettings existingInstance)
        {
            existingInstance = new SPG_ParticleSettings();
          

            // The Effect is read first, as a shared object, before any plain values.
            existingInstance.ParticleEffect = input.ReadObject<Effect>();

            // Fields from here on come in roughly the order the base class declares them.
            existingInstance.TextureName = input.ReadString();
            existingInstance.Lifetime = input.ReadSingle();
            existingInstance.MaxParticles = input.ReadInt32();
            existingInstance.Duration = input.ReadSingle();
            existingInstance.DurationRandomness = input.ReadSingle();
            existingInstance.EmitterPosition = input.ReadVector3();
            existingInstance.EmitterNbParticlePerSec = input.ReadInt32();
            existingInstance.MinHorizontalDirection = input.ReadSingle();
            existingInstance.MaxHorizontalDirection = input.ReadSingle();
            existingInstance.MinVerticalDirection = input.ReadSingle();
            existingInstance.MaxVerticalDirection = input.ReadSingle();
            existingInstance.MinDepthDirection = input.ReadSingle();
            existingInstance.MaxDepthDirection = input.ReadSingle();
            existingInstance.Gravity = input.ReadVector3();
            existingInstance.GravitySensitivity = input.ReadSingle();
            existingInstance.EndVelocity = input.ReadSingle();

            // Each color is four raw bytes in R, G, B, A order, passed through the byte-array
            // properties.
            existingInstance.XML_MinColor = input.ReadBytes(4);
            existingInstance.XML_MaxColor = input.ReadBytes(4);


            existingInstance.MinRotateSpeed = input.ReadSingle();
            existingInstance.MaxRotateSpeed = input.ReadSingle();
            existingInstance.MinStartSize = input.ReadSingle();
            existingInstance.MaxStartSize = input.ReadSingle();
            existingInstance.MinEndSize = input.ReadSingle();
            existingInstance.MaxEndSize = input.ReadSingle();
            existingInstance.BlendState = input.ReadInt32();
            existingInstance.InitialPosition = input.ReadVector3();
            existingInstance.MinVelocity = input.ReadSingle();
            existingInstance.MaxVelocity = input.ReadSingle();
            // The int32 is cast without validation, so a value outside 0 to 4 is kept as an
            // undefined EmitterType.
            existingInstance.EmitterType = (SPG_BaseParticleSettings.ParticleEmitterType)input.ReadInt32();
            existingInstance.MinCubePosition = input.ReadVector3();
            existingInstance.MaxCubePosition = input.ReadVector3();
            existingInstance.DiskusAxis = input.ReadVector3();
            existingInstance.Radius = input.ReadSingle();
            existingInstance.TrianglePoint1 = input.ReadVector3();
            existingInstance.TrianglePoint2 = input.ReadVector3();
            existingInstance.TrianglePoint3 = input.ReadVector3();
            // Booleans are read with ReadBoolean and placed in the middle of the float sequence,
            // so their position must match the written content.
            existingInstance.UseEmitter = input.ReadBoolean();
            existingInstance.EmitterVelocitySensitivity = input.ReadSingle();
            existingInstance.EmitterVelocity = input.ReadSingle();
            existingInstance.MinEmitterHorizontalDirection = input.ReadSingle();
            existingInstance.MaxEmitterHorizontalDirection = input.ReadSingle();
            existingInstance.MinEmitterVerticalDirection = input.ReadSingle();
            existingInstance.MaxEmitterVerticalDirection = input.ReadSingle();
            existingInstance.MinEmitterDepthDirection = input.ReadSingle();
            existingInstance.MaxEmitterDepthDirection = input.ReadSingle();
            // ForceToCenter is the last field read; EmitterDirection and Name are not in the
            // stream.
            existingInstance.ForceToCenter = input.ReadBoolean();
            return existingInstance;
        }
    }


    /// <summary>
    /// Data for one quad corner; four of these per particle line up with the indices built in
    /// SPG_ParticleSettings.Allocate.
    /// </summary>
    public struct SPG_ParticleVertex
    {
        public Short2 Corner;
        public Vector3 Position;
        public Vector3 Direction;
        public float Velocity;
        public Color Random;
        public float Time;

        /// <summary>
        /// 10 × 4 = 40 bytes: the last element starts at offset 36 and is 4 bytes wide.
        /// </summary>
        public const int SizeInBytes = sizeof(float) * 10;
        /// <summary>
        /// Offsets follow the fields packed in declared order: Short2 4 bytes, each Vector3 12,
        /// float 4, Color 4. Changing a field's type or order means updating these offsets and
        /// SizeInBytes. Corner and Position share the Position usage at indices 0 and 1, while
        /// Direction, Velocity, Random and Time go to Normal, Tangent, Color and TextureCoordinate.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Short2, VertexElementUsage.Position, 0),
            new VertexElement(4, VertexElementFormat.Vector3, VertexElementUsage.Position, 1),
            new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(28, VertexElementFormat.Single, VertexElementUsage.Tangent, 0),
            new VertexElement(32, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(36, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0)
        );

    }

    public class ParticleReader : ContentTypeReader<SPG_ParticleDescriptor>
    {

        /// <summary>
        /// Builds a new descriptor every time. An empty list gives an empty SettingsList, and Name
        /// is left null.
        /// </summary>
        protected override SPG_ParticleDescriptor Read(
            ContentReader input, SPG_ParticleDescriptor existingInstance)
        {
            existingInstance = new SPG_ParticleDescriptor();

            // Each list entry is a SPG_ParticleSettings object read from the stream.
            List<SPG_ParticleSettings> settings = input.ReadObject<List<SPG_ParticleSettings>>();
            int size = settings.Count;
            // The list is assigned before any AddSetting call, because AddSetting needs a non-null
            // list; capacity is preset to the entry count.
            existingInstance.SettingsList= new List<SPG_ParticleSettings>(size);
            for (int i = 0; i < settings.Count; ++i)
            {
                if (settings[i] != null)
                {
                    existingInstance.AddSetting(settings[i]);
                }
                else
                {
                    // A single null entry aborts the whole load with a general Exception, and no
                    // partial descriptor is returned.
                    throw new Exception("Error with xml reading");
                }
                
            }

            return existingInstance;
        }
    }


}
