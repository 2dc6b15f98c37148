using Microsoft.Xna.Framework;

namespace NorroLor
{
    /// <summary>
    /// Settings of an SPG_Water surface: grid size, the two scrolling wave maps and the sun
    /// lighting. SPG_Water reads them in LoadContent and moves the wave map offsets in Update.
    /// </summary>
    public class WaterOptions
    {
        private int _width = 64;
        private int _height = 64;
        private int _cell_spacing = 1;

        private string _wave_map_asset0;
        private string _wave_map_asset1;
        private float _wave_map_scale = 1.0f;

        private Vector2 _wave_map_velocity0 = Vector2.Zero;
        private Vector2 _wave_map_velocity1 = Vector2.Zero;
        /// <summary>
        /// Texture offsets of the two wave maps; Vector2 fields so that one component can be reset
        /// on its own.
        /// </summary>
        private Vector2 _wave_map_offset0 = Vector2.Zero;
        private Vector2 _wave_map_offset1 = Vector2.Zero;

        private Vector4 _water_color = Vector4.One;
        private Vector4 _sun_color = Vector4.One;
        private Vector3 _sun_direction = Vector3.UnitZ;
        private float _sun_factor = 1.0f;
        private float _sun_power = 250.0f;

        /// <summary>
        /// Number of grid cells along X.
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Number of grid cells along Y.
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Distance between two grid vertices.
        /// </summary>
        public int CellSpacing
        {
            get { return _cell_spacing; }
            set { _cell_spacing = value; }
        }

        public string WaveMapAsset0
        {
            get { return _wave_map_asset0; }
            set { _wave_map_asset0 = value; }
        }

        public string WaveMapAsset1
        {
            get { return _wave_map_asset1; }
            set { _wave_map_asset1 = value; }
        }

        /// <summary>
        /// Texture coordinate scale applied to both wave maps.
        /// </summary>
        public float WaveMapScale
        {
            get { return _wave_map_scale; }
            set { _wave_map_scale = value; }
        }

        /// <summary>
        /// Texture units per second that the first wave map scrolls by.
        /// </summary>
        public Vector2 WaveMapVelocity0
        {
            get { return _wave_map_velocity0; }
            set { _wave_map_velocity0 = value; }
        }

        public Vector2 WaveMapVelocity1
        {
            get { return _wave_map_velocity1; }
            set { _wave_map_velocity1 = value; }
        }

        public Vector2 WaveMapOffset0
        {
            get { return _wave_map_offset0; }
            set { _wave_map_offset0 = value; }
        }

        public Vector2 WaveMapOffset1
        {
            get { return _wave_map_offset1; }
            set { _wave_map_offset1 = value; }
        }

        public float WaveMapOffset0X
        {
            get { return _wave_map_offset0.X; }
            set { _wave_map_offset0.X = value; }
        }

        public float WaveMapOffset0Y
        {
            get { return _wave_map_offset0.Y; }
            set { _wave_map_offset0.Y = value; }
        }

        public float WaveMapOffset1X
        {
            get { return _wave_map_offset1.X; }
            set { _wave_map_offset1.X = value; }
        }

        public float WaveMapOffset1Y
        {
            get { return _wave_map_offset1.Y; }
            set { _wave_map_offset1.Y = value; }
        }

        public Vector4 WaterColor
        {
            get { return _water_color; }
            set { _water_color = value; }
        }

        public Vector4 SunColor
        {
            get { return _sun_color; }
            set { _sun_color = value; }
        }

        /// <summary>
        /// Direction towards the sun.
        /// </summary>
        public Vector3 SunDirection
        {
            get { return _sun_direction; }
            set { _sun_direction = value; }
        }

        /// <summary>
        /// Strength of the sun highlight.
        /// </summary>
        public float SunFactor
        {
            get { return _sun_factor; }
            set { _sun_factor = value; }
        }

        /// <summary>
        /// Specular exponent of the sun highlight; larger values give a smaller spot.
        /// </summary>
        public float SunPower
        {
            get { return _sun_power; }
            set { _sun_power = value; }
        }
    }
}
