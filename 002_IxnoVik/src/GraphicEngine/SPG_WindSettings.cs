using Microsoft.Xna.Framework;

namespace IxnoVik.GraphicEngine
{
    #region WindSettings
    /// <summary>
    /// Wind that sways the vegetation. Saved with the level map (LE_Map.WindSettings) and sent to
    /// every vegetation batch by RenderManager.UpdateWind.
    /// </summary>
    public class SPG_WindSettings
    {
        #region Properties

        // Size of the sway waves: how far apart two plants sway in step.
        private float _wave_size = 0.1f;

        public float WaveSize
        {
            get { return _wave_size; }
            set { _wave_size = value; }
        }

        // How much each plant's sway differs from its neighbours'. Zero moves them all together.
        private float _randomness = 1.0f;

        public float Randomness
        {
            get { return _randomness; }
            set { _randomness = value; }
        }

        // How fast the sway goes back and forth.
        private float _speed = 2.0f;

        public float Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        // How far the tops of the plants bend. Zero is no wind.
        private float _amount = 0.1f;

        public float Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        // Direction the wind blows towards, in the ground plane.
        private Vector3 _direction = Vector3.UnitX;

        public Vector3 Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor of Wind Settings
        /// </summary>
        /// <remarks>Initialize with default settings, a light breeze along X</remarks>
        public SPG_WindSettings()
        {
            // These are the same values as the field initializers; keep both in step when changing
            // a default.
            _wave_size = 0.1f;
            _randomness = 1.0f;
            _speed = 2.0f;
            _amount = 0.1f;
            _direction = Vector3.UnitX;
        }
        #endregion
    }
    #endregion
}
