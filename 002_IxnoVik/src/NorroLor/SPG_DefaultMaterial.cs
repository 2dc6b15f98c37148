using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;

namespace NorroLor
{
    /// <summary>
    /// This class is used for materials that don't need lighting and shadow algorithm
    /// </summary>
    public class SPG_DefaultMaterial : SPG_BaseMaterial
    {
        /// <summary>
        /// If true, the material will use a selfIllume map
        /// </summary>
        public bool HasSelfIllume;

        /// <summary>
        /// Allows to force the material to not display the self illume
        /// </summary>
        private bool _self_illume_enable;

        /// <summary>
        /// blinking frequency of the material
        /// </summary>
        protected float _blink_frequency;

        /// <summary>
        /// minimum value of the blinking
        /// </summary>
        protected float _blink_min_value;

        /// <summary>
        /// Texture translation over time
        /// </summary>
        protected Vector2 _texture_translation;

        /// <summary>
        /// Texture scaling over time
        /// </summary>
        protected Vector2 _texture_scale;

        /// <summary>
        /// Sign passed to AlphaTestDirection; the constructor sets 1 unless a caller changes it.
        /// </summary>
        private float _alpha_direction;
        /// <summary>
        /// Cutoff passed to AlphaTestThreshold; the constructor sets 0.95.
        /// </summary>
        private float _alpha_threshold;

        /// <summary>
        /// global timer
        /// </summary>
        protected EffectParameter _timer_parameter;

        /// <summary>
        /// Vector of translation
        /// </summary>
        protected EffectParameter _texture_translation_parameter;

        /// <summary>
        /// Current scaling factor
        /// </summary>
        protected EffectParameter _texture_scale_parameter;

        /// <summary>
        /// If SelfIllume_enable is true, the material will use it
        /// </summary>
        protected EffectParameter _self_illume_parameter;

        /// <summary>
        /// Null when the effect declares no SelfIllumeBlinkFrequency; every use is null-checked.
        /// </summary>
        protected EffectParameter _blink_frequency_parameter;

        protected EffectParameter _blink_min_value_parameter;

        private EffectParameter _alpha_direction_parameter;
        private EffectParameter _alpha_threshold_parameter;

        /// <summary>
        /// To force the material to not display the self illume (and therefore
        /// the glow map)
        /// </summary>
        public bool SelfIllumeEnable
        {
            get { return _self_illume_enable; }
            set { _self_illume_enable = value; }
        }

        public float BlinkFrequency
        {
            get { return _blink_frequency; }
            set { _blink_frequency = value; }
        }

        public float BlinkMinValue
        {
            get { return _blink_min_value; }
            set { _blink_min_value = value; }
        }

        public Vector2 TextureTranslation
        {
            get { return _texture_translation; }
            set { _texture_translation = value; }
        }

        public Vector2 TextureScale
        {
            get { return _texture_scale; }
            set { _texture_scale = value; }
        }

        public float AlphaDirection
        {
            get { return _alpha_direction; }
            set { _alpha_direction = value; }
        }

        public float AlphaThreshold
        {
            get { return _alpha_threshold; }
            set { _alpha_threshold = value; }
        }

        /// <summary>
        /// Any parameter the effect lacks stays null and is skipped on update, so one material
        /// class serves effects with different parameter sets.
        /// </summary>
        public SPG_DefaultMaterial(Effect effect)
            : base(effect)
        {
            _self_illume_enable = false;
            _blink_frequency = 0.0f;
            // Blink starts with frequency 0 and minimum -1; the shader decides what these values
            // mean.
            _blink_min_value = -1.0f;
            _texture_translation = Vector2.Zero;
            // Scale (1,1) leaves texture coordinates unchanged; zero would collapse them.
            _texture_scale = Vector2.One;
            _alpha_direction = 1.0f;
            _alpha_threshold = 0.95f;

            _timer_parameter = effect.Parameters["Timer"];
            _self_illume_parameter = effect.Parameters["SelfIllumeMapEnabled"];
            _blink_frequency_parameter = effect.Parameters["SelfIllumeBlinkFrequency"];
            _blink_min_value_parameter = effect.Parameters["SelfIllumeBlinkMinValue"];
            _texture_translation_parameter = effect.Parameters["TextureTranslation"];
            _texture_scale_parameter = effect.Parameters["TextureScaling"];
            _alpha_direction_parameter = effect.Parameters["AlphaTestDirection"];
            _alpha_threshold_parameter = effect.Parameters["AlphaTestThreshold"];

            // check if the effect contains a SelfIllume parameter
            if (effect.Parameters["HasSelfIllume"] != null)
            {
                HasSelfIllume = effect.Parameters["HasSelfIllume"].GetValueBoolean();
            }
        }

        /// <summary>
        /// Updates the texture translation
        /// </summary>
        /// <param name="tex_trans">new translation</param>
        public void UpdateTextureTranslation(Vector2 tex_trans)
        {
            _texture_translation_parameter.SetValue(tex_trans);
        }

        /// <summary>
        /// Pushes every cached value to its shader parameter; this must run before drawing or the
        /// shader keeps whatever was last set.
        /// </summary>
        public override void UpdateEffectParameters()
        {
            base.UpdateEffectParameters();
            
            if (_timer_parameter != null)
            {
                // Timer is the absolute time in seconds since zero, so every material using it
                // shares one clock.
                _timer_parameter.SetValue((float)TimeManager.SecondsSince(0));
            }
            if (_texture_translation_parameter != null)
            {
                // Tests each component, so any nonzero translation sends the stored value.
                if (_texture_translation != Vector2.Zero)
                {
                    _texture_translation_parameter.SetValue(_texture_translation);
                }
                else
                {
                    _texture_translation_parameter.SetValue(Vector2.Zero);
                }
            }
            if (_texture_scale_parameter != null)
            {
                _texture_scale_parameter.SetValue(_texture_scale);
            }
            if (_self_illume_parameter != null)
            {
                _self_illume_parameter.SetValue(_self_illume_enable);
            }
            if (_blink_frequency_parameter != null)
            {
                _blink_frequency_parameter.SetValue(_blink_frequency);
            }
            if (_blink_min_value_parameter != null)
            {
                _blink_min_value_parameter.SetValue(_blink_min_value);
            }
            if (_alpha_direction_parameter != null)
            {
                _alpha_direction_parameter.SetValue(_alpha_direction);
            }
            if (_alpha_threshold_parameter != null)
            {
                _alpha_threshold_parameter.SetValue(_alpha_threshold);
            }
        }
    }
}
