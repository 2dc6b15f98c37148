#region Using Statements
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace IxnoVik.GraphicEngine
{
    #region BloomSettings
    /// <summary>
    /// Class controls the appearance of the bloom postprocess.
    /// </summary>
    public class SPG_BloomSettings
    {
        #region Properties

        // Controls how bright a pixel needs to be before it will bloom.
        // Zero makes everything bloom equally, while higher values select
        // only brighter colors. Somewhere between 0.25 and 0.5 is good.
        private float _bloom_threshold = 0.25f;

        public float BloomThreshold
        {
            get { return _bloom_threshold; }
            set { _bloom_threshold = value; }
        }

        // Controls how much blurring is applied to the bloom image.
        // The typical range is from 1 up to 10 or so.
        private float _blur_amount = 4;

        public float BlurAmount
        {
            get { return _blur_amount; }
            set { _blur_amount = value; }
        }

        // Controls the amount of the bloom and base images that
        // will be mixed into the final scene. Range 0 to 2.
        private float _bloom_intensity = 1.25f;

        public float BloomIntensity
        {
            get { return _bloom_intensity; }
            set { _bloom_intensity = value; }
        }

        private float _base_intensity = 1;

        public float BaseIntensity
        {
            get { return _base_intensity; }
            set { _base_intensity = value; }
        }

        // Independently control the color saturation of the bloom and
        // base images. Zero is totally desaturated, 1.0 leaves saturation
        // unchanged, while higher values increase the intensity of color.
        private float _bloom_saturation = 1;

        public float BloomSaturation
        {
            get { return _bloom_saturation; }
            set { _bloom_saturation = value; }
        }

        private float _base_saturation = 1;

        public float BaseSaturation
        {
            get { return _base_saturation; }
            set { _base_saturation = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor of Bloom Settings
        /// </summary>
        /// <param name="bloomThreshold">Overrides the default Bloom settings</param>
        /// <param name="blurAmount">Overrides the default Bloom settings</param>
        /// <param name="bloomIntensity">Overrides the default Bloom settings</param>
        /// <param name="baseIntensity">Overrides the default Bloom settings</param>
        /// <param name="bloomSaturation">Overrides the default Bloom settings</param>
        /// <param name="baseSaturation">Overrides the default Bloom settings</param>
        public SPG_BloomSettings(float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            _bloom_threshold = bloomThreshold;
            _blur_amount = blurAmount;
            _bloom_intensity = bloomIntensity;
            _base_intensity = baseIntensity;
            _bloom_saturation = bloomSaturation;
            _base_saturation = baseSaturation;
        }

        /// <summary>
        /// Constructor of Bloom Settings
        /// </summary>
        /// <remarks>Initialize with default settings</remarks>
        public SPG_BloomSettings()
        {
            // These are the same values as the field initializers; keep both in step when changing
            // a default.
            _bloom_threshold = 0.25f;
            _blur_amount = 4;
            _bloom_intensity = 1.25f;
            _base_intensity = 1;
            _bloom_saturation = 1;
            _base_saturation = 1;
        }
        #endregion
}
    #endregion

    #region BloomComponent
    /// <summary>
    /// Helper class for performing the bloom postprocess.
    /// </summary>
    public class SPG_BloomComponent
    {
        #region Fields
        /// <summary>
        /// One center tap plus the seven mirrored pairs filled by SetBlurEffectParameters: 1 + 2 *
        /// 7 = 15. That loop count and this size must change together, or taps go unset or the
        /// index runs past the array.
        /// </summary>
        private const int SAMPLE_COUNT = 15;
        Effect _bloom_extract_effect;
        Effect _bloom_combine_effect;
        Effect _gaussian_blur_effect;
        RenderTarget2D _render_target1, _render_target2;
        SPG_BloomSettings _settings = new SPG_BloomSettings();
        private int LastPlayerState = 0;
        /// <summary>
        /// The Apply methods also use 3 slow, 4 berserk and 5 time paradox. The value is sent to
        /// the combine effect as PlayerState.
        /// </summary>
        private int PlayerState = 0; // 0 normal, 1 hit, 2 emp
        private float _state_duration = 0f;
        /// <summary>
        /// Counts seconds since the last Apply call. Draw sends timer / duration as
        /// PlayerStateCoeff, so it runs from 0 to 1 over the state; for example, duration 2 and
        /// timer 0.5 give 0.25.
        /// </summary>
        private float _state_timer = 0f;

        //Sketch effect
        private float _time_to_next_jitter = 0f;
        private float _sketch_jitter_speed = 0.05f;
        private Vector2 _sketch_jitter = Vector2.Zero;

        #region Effect Paramters
        EffectParameter _combine_texture_parameter = null;
        EffectParameter _combine_playerstate_parameter = null;
        EffectParameter _combine_playerstate_coeff_parameter = null;
        EffectParameter _combine_bloom_intensity_parameter = null;
        EffectParameter _combine_base_intensity_parameter = null;
        EffectParameter _combine_bloom_saturation_parameter = null;
        EffectParameter _combine_base_saturation_parameter = null;

        EffectParameter _blur_sample_weight_parameter = null;
        EffectParameter _blur_sample_offset_parameter = null;
        EffectParameter _extract_bloom_threshold_parameter = null;

        EffectParameter _combine_jitter_parameter = null;
        EffectParameter _only_bloom_parameter = null;

        #endregion

        #endregion

        #region Properties
        // Settings controlling the bloom effect.
        public SPG_BloomSettings Settings { get { return _settings; } set { _settings = value; } }

        #endregion

        #region Initialization
        
        /// <summary>
        /// Constructor - Init the component - LoadContent should be called by user
        /// </summary>
        public SPG_BloomComponent()
        { }
        
        /// <summary>
        /// Loads the bloom extract effect, and gaussian blur effect,
        /// creates the rendertargets
        /// </summary>
        public void LoadContent()
        {
            // Must run before any Apply method or Draw, because those call SetValue on the
            // parameter fields without null checks. Only ForceHit and ActiveOnlyBloomEffect
            // tolerate an unloaded component.
            _bloom_extract_effect = RenderManager.Instance.StaticContent.Load<Effect>("Effects/PostProcess/BloomExtract");
            _extract_bloom_threshold_parameter = _bloom_extract_effect.Parameters["BloomThreshold"];

            _bloom_combine_effect = RenderManager.Instance.StaticContent.Load<Effect>("Effects/PostProcess/BloomCombine");
            _combine_playerstate_parameter = _bloom_combine_effect.Parameters["PlayerState"];
            _combine_playerstate_coeff_parameter = _bloom_combine_effect.Parameters["PlayerStateCoeff"];
            _combine_bloom_intensity_parameter = _bloom_combine_effect.Parameters["BloomIntensity"];
            _combine_base_intensity_parameter = _bloom_combine_effect.Parameters["BaseIntensity"];
            _combine_bloom_saturation_parameter = _bloom_combine_effect.Parameters["BloomSaturation"];
            _combine_base_saturation_parameter = _bloom_combine_effect.Parameters["BaseSaturation"];
            _combine_jitter_parameter = _bloom_combine_effect.Parameters["SketchJitter"];
            _only_bloom_parameter = _bloom_combine_effect.Parameters["OnlyBloom"];

            _gaussian_blur_effect = RenderManager.Instance.StaticContent.Load<Effect>("Effects/PostProcess/GaussianBlur");
            _blur_sample_weight_parameter = _gaussian_blur_effect.Parameters["SampleWeights"];
            _blur_sample_offset_parameter = _gaussian_blur_effect.Parameters["SampleOffsets"];

            // Look up the resolution and format of our main backbuffer.
            PresentationParameters pp = FlatRedBallServices.GraphicsDevice.PresentationParameters;

            // Bloom is extracted and blurred at half width and height, a quarter of the pixels:
            // 1280x720 gives 640x360 targets. Sizes are read only here, so a resolution change
            // needs UnloadContent and LoadContent again.
            int width = pp.BackBufferWidth / 2;

            int height = pp.BackBufferHeight / 2;

            // The targets reuse the backbuffer format and have no depth buffer, since only
            // full-screen 2D quads are drawn into them.
            SurfaceFormat format = pp.BackBufferFormat;

            _render_target1 = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, width, height, false, format, DepthFormat.None);
            _render_target2 = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, width, height, false, format, DepthFormat.None);

            // Fix ScreenSpaceQuad Center
            Matrix projection = Matrix.CreateOrthographicOffCenter(0, FlatRedBallServices.GraphicsDevice.Viewport.Width, FlatRedBallServices.GraphicsDevice.Viewport.Height, 0, 0, 1);
            // halfPixelOffset * projection applies the half-pixel shift before the projection in
            // XNA's row-vector order. This lines texels up with pixels under the Direct3D 9
            // pixel-center rule.
            Matrix halfPixelOffset = Matrix.CreateTranslation(-0.5f, -0.5f, 0);

            // MatrixTransform is optional in the combine effect; the lookup returns null when the
            // shader does not declare it.
            if (_bloom_combine_effect.Parameters["MatrixTransform"] != null)
            {
                _bloom_combine_effect.Parameters["MatrixTransform"].SetValue(halfPixelOffset * projection);
            }
        }

        
        #endregion

        #region State And Parameters
        /// <param name="duration">Time before returning to normal state</param>
        public void ApplyHit(float duration)
        {
            // Every Apply call replaces the current state at once and restarts its timer, so the
            // newest call wins and the coefficient restarts at 0.
            LastPlayerState = PlayerState;
            PlayerState = 1;

            _state_duration = duration;
            _state_timer = 0f;

            _combine_playerstate_parameter.SetValue(PlayerState);
            _combine_playerstate_coeff_parameter.SetValue(0f);
        }

        /// <param name="duration">Time before returning to normal state</param>
        public void ApplyEMP(float duration)
        {
            LastPlayerState = PlayerState;
            PlayerState = 2;

            _state_duration = duration;
            _state_timer = 0f;

            _combine_playerstate_parameter.SetValue(PlayerState);
            _combine_playerstate_coeff_parameter.SetValue(0f);
        }

        public void ApplySlow(float duration)
        {
            // Slow never replaces a running EMP or time paradox. Once those expire, Draw resets
            // the state to 0 and slow applies again.
            if (PlayerState == 5 ||
                PlayerState == 2)
                return;

            LastPlayerState = PlayerState;
            PlayerState = 3;

            _state_duration = duration;
            _state_timer = 0f;

            _combine_playerstate_parameter.SetValue(PlayerState);
            _combine_playerstate_coeff_parameter.SetValue(0f);
        }

        public void ApplyBerserk(float duration)
        {
            LastPlayerState = PlayerState;
            PlayerState = 4;
            
            _state_duration = duration;
            _state_timer = 0f;

            _combine_playerstate_parameter.SetValue(PlayerState);
            _combine_playerstate_coeff_parameter.SetValue(0f);
        }

        public void ApplyTimeParadox(float duration)
        {
            PlayerState = 5;

            _state_duration = duration;
            _state_timer = 0f;

            _combine_playerstate_parameter.SetValue(PlayerState);
            _combine_playerstate_coeff_parameter.SetValue(0f);
        }

        /// <param name="val">Player hit</param>
        public void ForceHit(bool val)
        {
            // The null checks let this run before LoadContent or after UnloadContent. The
            // coefficient is set directly to 0.25 instead of starting from 0.
            PlayerState = val ? 1 : 0;

            if (_combine_playerstate_parameter != null)
                _combine_playerstate_parameter.SetValue(PlayerState);
            if (_combine_playerstate_coeff_parameter != null)
                _combine_playerstate_coeff_parameter.SetValue(val ? 0.25f : 0f);
        }

        /// <param name="val">Only the bloom effect is applied</param>
        public void ActiveOnlyBloomEffect(bool val)
        {
            if (_only_bloom_parameter != null)
                _only_bloom_parameter.SetValue(val);
        }
        
        #endregion

        #region Unload and Draw
        public void UnloadContent()
        {
            _bloom_extract_effect = null;
            _extract_bloom_threshold_parameter = null;
            _bloom_combine_effect = null;
            _combine_texture_parameter = null;
            _combine_playerstate_parameter = null;
            _combine_playerstate_coeff_parameter = null;
            _combine_bloom_intensity_parameter = null;
            _combine_base_intensity_parameter = null;
            _combine_bloom_saturation_parameter = null;
            _combine_base_saturation_parameter = null;
            _gaussian_blur_effect = null;
            _blur_sample_weight_parameter = null;
            _blur_sample_offset_parameter = null;

            // The render targets are disposed because this class created them. The effects came
            // from the shared StaticContent manager, which owns them, so they are only dropped.
            // Draw must not run again until LoadContent.
            _render_target1.Dispose();
            _render_target2.Dispose();
        }

        /// <summary>
        /// Draw method of the Screen Post Process
        /// </summary>
        public void Draw()
        {
            // Combine the original color image with the blurred version.
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(null);

            // Slots 0 and 1 clamp, so blur taps past an edge repeat the border texel instead of
            // pulling in the opposite side. Slot 2 holds the EMP texture and wraps, so coordinates
            // outside 0..1 tile it.
            FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerLinearClamp;
            FlatRedBallServices.GraphicsDevice.SamplerStates[1] = RenderManager.Instance.SamplerLinearClamp;
            FlatRedBallServices.GraphicsDevice.SamplerStates[2] = RenderManager.Instance.SamplerLinearWrap;

            // Pass order is: extract the scene into target1, blur horizontally into target2, then
            // blur vertically back into target1. Each pass reads one target and writes the other,
            // since a texture cannot be sampled while it is the bound render target. The final
            // bloom ends in target1.
            _extract_bloom_threshold_parameter.SetValue(Settings.BloomThreshold);

            //Extract color higher than threshold value in the RenderTarget1
            DrawFullscreenQuad(RenderManager.Instance.RenderCapture.GetTexture(), _render_target1, _bloom_extract_effect);

            // Offsets are in texture coordinates, where one texel is 1 / width of the half-size
            // target, for example 1 / 640. Both targets share a size, so target1's width and
            // height also serve the pass that reads target2.
            SetBlurEffectParameters(1.0f / (float)_render_target1.Width, 0);
            DrawFullscreenQuad((Texture2D)_render_target1, _render_target2, _gaussian_blur_effect);

            SetBlurEffectParameters(0, 1.0f / (float)_render_target1.Height);
            DrawFullscreenQuad((Texture2D)_render_target2, _render_target1, _gaussian_blur_effect);

            // Unbinding target1 lets the combine pass sample it and sends the final draw to the
            // backbuffer.
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(null);

            _combine_bloom_intensity_parameter.SetValue(Settings.BloomIntensity);
            _combine_base_intensity_parameter.SetValue(Settings.BaseIntensity);

            _combine_bloom_saturation_parameter.SetValue(Settings.BloomSaturation);
            _combine_base_saturation_parameter.SetValue(Settings.BaseSaturation);
            
            // Combine inputs are: slot 0 the blurred bloom, slot 1 the captured scene, slot 2 the
            // EMP texture.
            if (_render_target1 != null) FlatRedBallServices.GraphicsDevice.Textures[0] = _render_target1;
            if (RenderManager.Instance.RenderCapture.GetTexture() != null) FlatRedBallServices.GraphicsDevice.Textures[1] = RenderManager.Instance.RenderCapture.GetTexture();

            if (RenderManager.Instance.EMPTexture != null) FlatRedBallServices.GraphicsDevice.Textures[2] = RenderManager.Instance.EMPTexture;

            // The timer advances once per Draw by TimeManager's frame seconds, so a state only
            // progresses while Draw is called.
            _state_timer += TimeManager.SecondDifference;

            if (PlayerState > 0)
            {
                // A zero duration expires on the first Draw, so the division below never sees a
                // zero duration. On expiry only PlayerState is reset; the coefficient keeps its
                // last value.
                if (_state_timer >= _state_duration)
                {
                    PlayerState = 0;
                    _combine_playerstate_parameter.SetValue(PlayerState);
                }
                else
                    _combine_playerstate_coeff_parameter.SetValue(_state_timer / _state_duration);
            }

            if (PlayerState == 2)
            {
                if (_state_timer < _state_duration && _sketch_jitter_speed > 0)
                {
                    _time_to_next_jitter -= FlatRedBall.TimeManager.SecondDifference;

                    if (_time_to_next_jitter <= 0)
                    {
                        // Each jitter axis gets a new random value in [0, 1); between refreshes
                        // the same offset is sent again every frame.
                        _sketch_jitter.X = (float)FlatRedBallServices.Random.NextDouble();
                        _sketch_jitter.Y = (float)FlatRedBallServices.Random.NextDouble();

                        _time_to_next_jitter += _sketch_jitter_speed * TimeManager.SecondDifference;
                    }

                    _combine_jitter_parameter.SetValue(_sketch_jitter);
                }
            }
            else if (PlayerState == 5)
            {
                _combine_playerstate_coeff_parameter.SetValue(_state_timer / _state_duration);

                int  windowX = 0;
                int windowY = 0;

                if (RenderManager.Instance.PlayerBatch != null)
                {
                    // Center is the player's window position as a fraction of the viewport; for
                    // example, pixel (640, 360) in 1280x720 gives (0.5, 0.5). Without a player
                    // batch it stays (0, 0), the top-left corner.
                    MathFunctions.AbsoluteToWindow(RenderManager.Instance.PlayerBatch.Position.X, RenderManager.Instance.PlayerBatch.Position.Y, RenderManager.Instance.PlayerBatch.Position.Z, ref windowX, ref windowY, Renderer.Camera);
                }

                // Center is looked up each frame without a null check, so the combine effect must
                // declare it whenever state 5 is used.
                _bloom_combine_effect.Parameters["Center"].SetValue(new Vector2((float)windowX / (float)FlatRedBallServices.GraphicsDevice.Viewport.Width, (float)windowY / (float)FlatRedBallServices.GraphicsDevice.Viewport.Height));
            }

            //Combine RenderTarget1(ExtractedBloomed) with the main rendercapture texture
            DrawFullscreenQuad(_render_target1, FlatRedBallServices.GraphicsDevice.Viewport.Width, FlatRedBallServices.GraphicsDevice.Viewport.Height, _bloom_combine_effect);
        }
        #endregion

        #region Helpers
        
        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(renderTarget);

            DrawFullscreenQuad(texture, renderTarget.Width, renderTarget.Height, effect);
        }

        void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect)
        {
            FlatRedBallServices.GraphicsDevice.Clear(Color.Black);

            // Immediate mode applies the effect during Draw, after the parameters set above.
            // Opaque blending overwrites the cleared target rather than mixing with it.
            RenderManager.Instance.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, null, null, effect);
            RenderManager.Instance.SpriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.Black);
            RenderManager.Instance.SpriteBatch.End();
        }


        /// <summary>
        /// Both arrays are shared by the horizontal and vertical passes and fully rewritten on each
        /// call, which avoids per-frame allocation.
        /// </summary>
        float[] _sampleWeights = new float[SAMPLE_COUNT];
        Vector2[] _sampleOffsets = new Vector2[SAMPLE_COUNT];
        void SetBlurEffectParameters(float dx, float dy)
        {
            _sampleWeights[0] = ComputeGaussian(0);
            _sampleOffsets[0] = new Vector2(0);

            float totalWeights = _sampleWeights[0];

            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.
            for (int i = 0; i < 7; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                _sampleWeights[i * 2 + 1] = weight;
                _sampleWeights[i * 2 + 2] = weight;

                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2f + 1.5f;

                // In a 640-wide target, the first pair sits at ±1.5 / 640 and the last at ±13.5 /
                // 640, so the blur reaches about 14 texels each way.
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                _sampleOffsets[i * 2 + 1] = delta;
                _sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < _sampleWeights.Length; i++)
            {
                _sampleWeights[i] /= totalWeights;
            }

            // Tell the effect about our new filter settings
            _blur_sample_weight_parameter.SetValue(_sampleWeights);
            _blur_sample_offset_parameter.SetValue(_sampleOffsets);
        }

        /// <summary>
        /// Computes a single coefficient on a Gaussian curve.
        /// </summary>
        float ComputeGaussian(float n)
        {
            // BlurAmount sets the curve's width and must be above zero. At zero the leading factor
            // and the exponent divide by zero and the weights become NaN or infinite. The leading
            // factor cancels when SetBlurEffectParameters normalizes, so only the exponent shapes
            // the blur.
            var theta = Settings.BlurAmount;

            return (float)((1.0 / System.Math.Sqrt(2 * MathHelper.Pi * theta)) *
                           System.Math.Exp(-(n * n) / (2 * theta * theta)));
        }
        #endregion
}
    #endregion
}
