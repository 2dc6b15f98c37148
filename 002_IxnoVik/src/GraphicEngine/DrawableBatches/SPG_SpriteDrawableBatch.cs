/*
 * A pooled sprite that draws itself through FlatRedBall's drawable-batch path, with an optional
 * shader Effect for fading, pulsing, saturation and fill. LoadContent sets the texture and effect
 * and looks up the effect's named parameters once. Update advances the fade alpha, the
 * strip-animation frame and the sort depth; UpdateEveryFrame is false, so these change only when
 * something calls Update. Draw handles world sprites by projecting the position through a camera,
 * and DrawHUD handles HUD sprites in raw screen pixels. Both hand off to an Effective* method,
 * which pushes shader values and issues one SpriteBatch Begin/Draw/End. Reset and Destroy restore
 * defaults so a pool can reuse the instance.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Performance;

namespace IxnoVik.GraphicEngine.DrawableBatches
{
    /// <summary>
    /// Acts as a drawable batch (sort coordinates, Draw, Update, Destroy) and as a pool entry
    /// (Index, Used, Reset).
    /// </summary>
    public class SPG_SpriteDrawableBatch : PositionedObject, IDrawableBatch, IPoolable
    {
        #region Fields

        /// <summary>
        /// A null texture makes Draw, DrawHUD and both Effective* methods do nothing.
        /// </summary>
        private Texture2D _texture;

        private bool _visible = true;

        /// <summary>
        /// Fade duration in seconds, measured from _elapsed_time. A positive value fades out from
        /// 255 and a negative one fades in; zero disables fading.
        /// </summary>
        private float _alpha_rate = 0.0f;
        /// <summary>
        /// Alpha runs from 0 to 255, and both Draw and DrawHUD skip the sprite entirely when it is
        /// exactly 0.
        /// </summary>
        private int _current_alpha = 255;

        private Vector2 _scale = Vector2.One;

        /// <summary>
        /// Seconds accumulated by Update since the sprite was last made visible. It drives the fade
        /// and the world-path pulsation.
        /// </summary>
        private float _elapsed_time = 0;

        private Effect _sprite_effect = null;
        /// <summary>
        /// Number of equal-width frames laid side by side horizontally in the texture; values of 1
        /// or less draw UV unchanged.
        /// </summary>
        private int _nb_frames = 1;
        private bool _loop = false;
        private int _current_frame = 0;
        /// <summary>
        /// Total seconds for one pass through all frames. Each frame lasts this divided by
        /// _nb_frames, and zero stops animation.
        /// </summary>
        private float _animation_duration = 0.0f;
        private float _current_animation_time = 0.0f;

        /// <summary>
        /// Selects which path draws the sprite: DrawHUD when true, Draw when false. It also lifts
        /// the sort depth in Update.
        /// </summary>
        private bool _is_hud = false;

        /// <summary>
        /// Passed as the layerDepth argument of SpriteBatch.Draw.
        /// </summary>
        private float _depth = 1.0f;

        private float _saturation = 0.0f;
        /// <summary>
        /// Pulsation frequency multiplier; it is only applied when positive. _max_pulsation scales
        /// the cosine before it is clamped to at least 1.
        /// </summary>
        private float _pulsation = 0.0f;
        private double _max_pulsation = 1.5f;

        private bool _alpha_mode = false;

        /// <summary>
        /// Fill and saturation values are sent to the shader only by EffectiveDrawHUD.
        /// </summary>
        private float _horizontal_fill = 1.0f;
        private float _vertical_fill = 1.0f;
        private float _clock_fill = 1.0f;
        private float _empty_saturation;

        private float _fill_saturation;

        /// <summary>
        /// Source rectangle in texel units. It is a public struct field, so callers can edit its
        /// members in place. When animating, the per-frame rectangle replaces it as the source, but
        /// UV.Width and UV.Height still set the origin.
        /// </summary>
        public Rectangle UV;

        /// <summary>
        /// Sort coordinates exposed through IDrawableBatch, kept apart from the PositionedObject
        /// position; only _z_sort is recomputed, by Update.
        /// </summary>
        private float _x_sort;
        private float _y_sort;
        private float _z_sort;
        #endregion

        #region Properties
        public int Index { get; set; }

        public bool Used { get; set; }

        /// <summary>
        /// Setting true restarts any fade (alpha back to 255, elapsed time to 0) even if the sprite
        /// was already visible. Setting false leaves alpha as it is.
        /// </summary>
        public bool Visible 
        {
            get
            {
                return _visible;
            }
            set
            {
                if (value)
                {
                    _current_alpha = 255;
                    _elapsed_time = 0f;
                }
                _visible = value;
            }
        }

        public float AlphaRate
        {
            set
            {
                _alpha_rate = value;
            }
        }

        public int Alpha
        {
            get
            {
                return _current_alpha;
            }
            set
            {
                _current_alpha = value;
            }
        }

        public bool AlphaMode
        {
            get
            {
                return _alpha_mode;
            }
            set
            {
                _alpha_mode = value;
            }
        }

        public Vector2 Scale
        {
            get
            {
                return _scale;
            }
            set
            {
                _scale = value;
            }
        }

        public bool Loop
        {
            set
            {
                _loop = value;
            }
        }

        public int NbFrames
        {
            set
            {
                _nb_frames = value;
            }
        }

        public float AnimationDuration
        {
            set
            {
                _animation_duration = value;
            }
        }

        public bool IsHUD
        {
            set
            {
                _is_hud = value;
            }
        }

        /// <summary>
        /// Assigning a texture resets UV to cover the whole texture, including X and Y. Assigning
        /// null leaves UV untouched.
        /// </summary>
        public Texture2D Texture
        {
            get
            {
                return _texture;
            }
            set
            {
                _texture = value;

                if( _texture != null )
                {
                    UV.Height = _texture.Height;
                    UV.Width  = _texture.Width;

                    UV.X = 0;
                    UV.Y = 0;
                }
            }
        }

        public float VerticalFill
        {
            get
            {
                return _vertical_fill;
            }
            set
            {
                _vertical_fill = value;
            }
        }

        public float HorizontalFill
        {
            get
            {
                return _horizontal_fill;
            }
            set
            {
                _horizontal_fill = value;
            }
        }

        public float ClockFill
        {
            get
            {
                return _clock_fill;
            }
            set
            {
                _clock_fill = value;
            }
        }

        public float Saturation
        {
            get
            {
                return _saturation;
            }
            set
            {
                _saturation = value;
            }
        }

        public float EmptySaturation
        {
            get
            {
                return _empty_saturation;
            }
            set
            {
                _empty_saturation = value;
            }
        }

        public float FillSaturation
        {
            get
            {
                return _fill_saturation;
            }
            set
            {
                _fill_saturation = value;
            }
        }

        public float Pulsation
        {
            get
            {
                return _pulsation;
            }
            set
            {
                _pulsation = value;
            }
        }

        public double MaxPulsation
        {
            get
            {
                return _max_pulsation;
            }
            set
            {
                _max_pulsation = value;
            }
        }

        /// <summary>
        /// Read-only here; the effect is set only through the LoadContent overloads.
        /// </summary>
        public Effect SpriteEffect
        {
            get
            {
                return _sprite_effect;
            }
        }

        /// <summary>
        /// Cached handles into the effect. Any of them is null when the effect has no parameter of
        /// that name, and every SetValue call is guarded by a null check.
        /// </summary>
        private EffectParameter _alpha_parameter;
        private EffectParameter _pulsation_parameter;
        private EffectParameter _saturation_parameter;
        private EffectParameter _horizontal_fill_parameter;
        private EffectParameter _vertical_fill_parameter;
        private EffectParameter _clock_fill_parameter;
        private EffectParameter _empty_saturation_parameter;
        private EffectParameter _fill_saturation_parameter;
        #endregion

        #region Interface implementations

        #region IDrawableBatch Implementation

        /// <summary>
        /// Explicit implementation keeps these sort values from colliding with PositionedObject's
        /// own X, Y and Z.
        /// </summary>
        float IDrawableBatch.X { get { return _x_sort; } set { _x_sort = value; } }

        float IDrawableBatch.Y { get { return _y_sort; } set { _y_sort = value; } }

        float IDrawableBatch.Z { get { return _z_sort; } set { _z_sort = value; } }

        private float _sort_value = 10.0f;
        /// <summary>
        /// Offset added to Z when Update computes the sort depth.
        /// </summary>
        public float SortValue { get { return _sort_value; } set { _sort_value = value; } }

        public bool UpdateEveryFrame { get { return false; } }
        #endregion

        #region IPoolable Implementation
        /// <summary>
        /// Restores defaults for reuse from a pool. The texture, UV, _current_animation_time,
        /// _empty_saturation, _fill_saturation and the cached parameter handles are not changed
        /// here; Destroy is what clears the texture, UV and handles.
        /// </summary>
        public void Reset()
        {
            _visible = true;

            _scale = Vector2.One;

            _alpha_rate = 0.0f;
            _current_alpha = 255;

            _elapsed_time = 0;

            _sprite_effect = null;
            _nb_frames = 1;
            _loop = false;
            _current_frame = 0;
            _animation_duration = 0.0f;

            Position = Vector3.Zero;
            RotationMatrix = Matrix.Identity;

            _is_hud = false;

            _depth = 1.0f;

            _saturation = 0.0f;
            _vertical_fill = 1.0f;
            _horizontal_fill = 1.0f;

            _pulsation = 0.0f;
            _max_pulsation = 1.5f;

            _alpha_mode = false;
            _clock_fill = 1.0f;
            _sort_value = 10.0f;
        }
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Sets the same defaults as Reset. UV starts as a 1×1 rectangle until a texture is
        /// assigned.
        /// </summary>
        public SPG_SpriteDrawableBatch()
        {
            _visible = true;

            _scale = Vector2.One;

            _alpha_rate = 0.0f;
            _current_alpha = 255;

            _elapsed_time = 0;

            _sprite_effect = null;
            _nb_frames = 1;
            _loop = false;
            _current_frame = 0;
            _animation_duration = 0.0f;

            Position = Vector3.Zero;
            RotationMatrix = Matrix.Identity;

            _is_hud = false;

            _depth = 1.0f;

            _vertical_fill = 1.0f;
            _horizontal_fill = 1.0f;
            _saturation = 0.0f;
            _pulsation = 0.0f;
            _alpha_mode = false;
            _clock_fill = 1.0f;

            _max_pulsation = 1.5f;

            _sort_value = 10.0f;

            UV = new Rectangle(0, 0, 1, 1);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Compares two Sprites Z coordinates for drawing order with painter's algorithm.
        /// </summary>
        /// <param name="x">Sprite one.</param>
        /// <param name="y">Sprite two.</param>
        public static int CompareByZ(SPG_SpriteDrawableBatch x, SPG_SpriteDrawableBatch y)
        {
            // Orders by descending Z using the PositionedObject Z, not the sort value. For
            // example, x.Z = 5 and y.Z = 2 returns -1, so x comes before y.
            if (x.Z < y.Z)
                return 1;
            else if (x.Z > y.Z)
                return -1;

            return 0;
        }
        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// Load the sprite texture
        /// </summary>
        public void LoadContent(ContentManager Content, string textureName, string effectName)
        {
            // Unlike the Texture setter, this resizes UV but leaves UV.X and UV.Y where they were.
            _texture = Content.Load<Texture2D>(textureName);

            if (_texture != null)
            {
                UV.Height = _texture.Height;
                UV.Width = _texture.Width;
            }

            // A null effect name keeps whatever effect and parameter handles were set earlier.
            if (effectName != null)
            {
                _sprite_effect = Content.Load<Effect>(effectName);

                if (_sprite_effect != null)
                {
                    // Looking up a missing name in the parameter collection yields null. That is
                    // why each draw checks a handle before setting it.
                    _alpha_parameter = _sprite_effect.Parameters["Alpha"];
                    _pulsation_parameter = _sprite_effect.Parameters["Pulsation"];
                    _saturation_parameter = _sprite_effect.Parameters["Saturation"];

                    _horizontal_fill_parameter = _sprite_effect.Parameters["HorizontalFill"];
                    _vertical_fill_parameter = _sprite_effect.Parameters["VerticalFill"];
                    _clock_fill_parameter = _sprite_effect.Parameters["ClockFill"];

                    _empty_saturation_parameter = _sprite_effect.Parameters["EmptySaturation"];
                    _fill_saturation_parameter = _sprite_effect.Parameters["FillSaturation"];
                }
            }
        }

        /// <summary>
        /// Load the sprite texture
        /// </summary>
        public void LoadContent(ContentManager Content, Texture2D texture, string effectName)
        {
            // Same as the first overload, but takes an already loaded texture instead of loading
            // one by name.
            _texture = texture;

            if (_texture != null)
            {
                UV.Height = _texture.Height;
                UV.Width = _texture.Width;
            }

            if (effectName != null)
            {
                _sprite_effect = Content.Load<Effect>(effectName);

                if (_sprite_effect != null)
                {
                    _alpha_parameter = _sprite_effect.Parameters["Alpha"];
                    _pulsation_parameter = _sprite_effect.Parameters["Pulsation"];
                    _saturation_parameter = _sprite_effect.Parameters["Saturation"];

                    _horizontal_fill_parameter = _sprite_effect.Parameters["HorizontalFill"];
                    _vertical_fill_parameter = _sprite_effect.Parameters["VerticalFill"];
                    _clock_fill_parameter = _sprite_effect.Parameters["ClockFill"];

                    _empty_saturation_parameter = _sprite_effect.Parameters["EmptySaturation"];
                    _fill_saturation_parameter = _sprite_effect.Parameters["FillSaturation"];
                }
            }
        }

        

        /// <summary>
        /// Load the sprite texture
        /// </summary>
        public void LoadContent(ContentManager Content, Texture2D texture, Effect effect)
        {
            // The effect is assigned even when it is null, which turns off all shader use in the
            // draw methods.
            _texture = texture;

            if (_texture != null)
            {
                UV.Height = _texture.Height;
                UV.Width = _texture.Width;
            }

            _sprite_effect = effect;

            if (_sprite_effect != null)
            {
                if (_texture != null)
                {
                    // Gives the shader the texture size in pixels, when it declares Width and
                    // Height parameters. This is set once here, not on every draw.
                    if (_sprite_effect.Parameters["Width"] != null)
                        _sprite_effect.Parameters["Width"].SetValue(UV.Width);

                    if (_sprite_effect.Parameters["Height"] != null)
                        _sprite_effect.Parameters["Height"].SetValue(UV.Height);
                }

                _alpha_parameter = _sprite_effect.Parameters["Alpha"];
                _pulsation_parameter = _sprite_effect.Parameters["Pulsation"];
                _saturation_parameter = _sprite_effect.Parameters["Saturation"];

                _horizontal_fill_parameter = _sprite_effect.Parameters["HorizontalFill"];
                _vertical_fill_parameter = _sprite_effect.Parameters["VerticalFill"];
                _clock_fill_parameter = _sprite_effect.Parameters["ClockFill"];

                _empty_saturation_parameter = _sprite_effect.Parameters["EmptySaturation"];
                _fill_saturation_parameter = _sprite_effect.Parameters["FillSaturation"];
            }
        }

        /// <summary>
        /// Draw the sprite on the screen related the window Width and Height
        /// </summary>
        public void DrawHUD()
        {
            // HUD coordinates are the position truncated to whole pixels. For example, 10.7
            // becomes 10, with no camera transform.
            if (_is_hud && _visible && _current_alpha != 0 && _texture != null)
            {
                float x = Position.X;
                float y = Position.Y;

                EffectiveDrawHUD((int)x, (int)y);
            }
        }

        /// <summary>
        /// Draw the sprite according the camera position and rotation
        /// </summary>
        /// <param name="camera">The camera we will draw with.</param>
        public void Draw(Camera camera)
        {
            // Projects the world position through the camera into window pixels before drawing.
            if (!_is_hud && _visible && _current_alpha != 0 && _texture != null)
            {
                int screenX = 0, screenY = 0;

                MathFunctions.AbsoluteToWindow(Position.X, Position.Y, Position.Z, ref screenX, ref screenY, camera);

                EffectiveDraw(screenX, screenY);
            }
        }

        /// <summary>
        /// Special batch version of draw.
        /// </summary>
        public void EffectiveDraw(int screenX, int screenY)
        {
            // The world path sends only pulsation and alpha to the shader. Saturation and fill
            // parameters keep whatever values they last held.
            if (_texture == null || _texture.IsDisposed) return;

            if (_sprite_effect != null)
            {
                if (_pulsation_parameter != null)
                {
                    float p = 1.0f;

                    // The cosine is scaled by the maximum and clamped from below at 1. With max
                    // 1.5 and t = 0, p = 1.5; whenever the cosine is negative, p = 1.
                    if (_pulsation > 0)
                        p = (float)Math.Max(1, Math.Cos(_elapsed_time * _pulsation) * _max_pulsation);

                    _pulsation_parameter.SetValue(p);
                }

                if (_alpha_parameter != null)
                {
                    // The shader expects alpha normalised to 0–1; for example, 255 becomes 1.0.
                    _alpha_parameter.SetValue(_current_alpha / 255.0f);
                }
            }

            Rectangle uv = UV;

            // Picks one frame from a horizontal strip. For a 512-pixel-wide texture with 4 frames,
            // frame 2 starts at x = 256 and is 128 wide.
            if (_nb_frames > 1)
                uv = new Rectangle(_texture.Bounds.Width * _current_frame / _nb_frames, 0, _texture.Bounds.Width / _nb_frames, _texture.Bounds.Height);

            // Render with BlendState, SamplerStates, DepthStencilState and RasterizerState

            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
            // Device states are set before Begin; the blend state is also passed to Begin
            // explicitly.
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
            FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerLinearClamp;
            FlatRedBallServices.GraphicsDevice.SamplerStates[1] = RenderManager.Instance.SamplerLinearClamp;

            // Each call draws a single sprite in its own Begin/End, so the sort mode never orders
            // sprites against each other. The origin is the centre of one frame: with a 512×64
            // texture and 4 frames, (512/8, 64/2) = (64, 32) under integer division. RotationZ is
            // negated when passed as the rotation.
            RenderManager.Instance.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.NonPremultiplied, null, null, null, _sprite_effect);
            RenderManager.Instance.SpriteBatch.Draw(_texture, new Vector2((float)screenX, (float)screenY), uv, new Color(255, 255, 255, _current_alpha), -RotationZ, new Vector2(UV.Width / (2 * _nb_frames), UV.Height / 2), _scale, SpriteEffects.None, _depth);
            RenderManager.Instance.SpriteBatch.End();

            // After End, the blend state is put back to Opaque for whatever renders next.
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
        }

        /// <summary>
        /// Special batch version of drawHUD.
        /// </summary>
        public void EffectiveDrawHUD(int screenX, int screenY)
        {
            // The HUD path pushes every cached shader parameter, including saturation and fill.
            if (_texture == null || _texture.IsDisposed) return;

            if (_sprite_effect != null)
            {
                if (_pulsation_parameter != null)
                {
                    float p = 1.0f;

                    if (_pulsation > 0)
                        p = (float)Math.Max(1, Math.Abs(Math.Cos(FlatRedBall.TimeManager.CurrentTime * _pulsation) * _max_pulsation));

                    _pulsation_parameter.SetValue(p);
                }

                if (_alpha_parameter != null)
                {
                    _alpha_parameter.SetValue(_current_alpha / 255.0f);
                }

                if (_saturation_parameter != null)
                {
                    _saturation_parameter.SetValue(_saturation);
                }

                if (_empty_saturation_parameter != null)
                {
                    _empty_saturation_parameter.SetValue(_empty_saturation);
                }

                if (_fill_saturation_parameter != null)
                {
                    _fill_saturation_parameter.SetValue(_fill_saturation);
                }

                if (_horizontal_fill_parameter != null)
                {
                    _horizontal_fill_parameter.SetValue(_horizontal_fill);
                }

                if (_vertical_fill_parameter != null)
                {
                    _vertical_fill_parameter.SetValue(_vertical_fill);
                }

                if (_clock_fill_parameter != null)
                {
                    _clock_fill_parameter.SetValue(_clock_fill);
                }         
            }

            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;

            Rectangle uv = UV;

            // Same frame-strip selection as the world path.
            if (_nb_frames > 1)
                uv = new Rectangle(_texture.Bounds.Width * _current_frame / _nb_frames, 0, _texture.Bounds.Width / _nb_frames, _texture.Bounds.Height);
            // Render with BlendState, SamplerStates, DepthStencilState and RasterizerState



            RenderManager.Instance.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.NonPremultiplied, null, null, null, _sprite_effect);
            RenderManager.Instance.SpriteBatch.Draw(_texture, new Vector2((float)screenX, (float)screenY), uv, new Color(255, 255, 255, _current_alpha), -RotationZ, new Vector2(UV.Width / (2 * _nb_frames), UV.Height / 2), _scale, SpriteEffects.None, _depth);
            RenderManager.Instance.SpriteBatch.End();

            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
        }

        /// <summary>
        /// Update the sprite transforms. (alpha and animation).
        /// </summary>
        public void Update()
        {
            // Accumulates frame time that both the fade and the world pulsation read.
            _elapsed_time += TimeManager.SecondDifference;

            if (_alpha_rate > 0.0f && _current_alpha > 0)
            {
                // Fade out: with a rate of 2 and 0.5 s elapsed, alpha is 255 × (1 − 0.25) = 191.
                // Once alpha is no longer positive, this branch stops running.
                _current_alpha = (int)(255 * (1.0f - _elapsed_time / (_alpha_rate)));
            }
            else if (_alpha_rate < 0.0f && _current_alpha > 0)
            {
                // Fade in: with a rate of −2 and 1 s elapsed, alpha is 255 × 0.5 = 127. It only
                // runs while alpha is still positive.
                _current_alpha = (int)(255 * (- _elapsed_time / (_alpha_rate)));
            }

            if (_animation_duration > 0.0f && _visible)
            {
                // Animation advances only while visible and with a positive duration. For a 1 s
                // duration and 4 frames, each frame lasts 0.25 s.
                _current_animation_time += TimeManager.SecondDifference;

                if (_current_animation_time >= _animation_duration / _nb_frames)
                {
                    ++_current_frame;
                    // Resetting to zero discards any overshoot past the frame boundary rather than
                    // carrying it over.
                    _current_animation_time = 0.0f;

                    if (_current_frame >= _nb_frames)
                    {
                        // After the last frame, a looping or single-frame sprite returns to frame
                        // 0; otherwise the sprite hides itself.
                        if (_loop || _nb_frames == 1)
                            _current_frame = 0;
                        else
                            _visible = false;
                    }
                }
            }

            // Sort depth is Z plus SortValue. HUD sprites get an extra 100, so for the same Z and
            // SortValue they land 100 units further along the sort axis.
            _z_sort = Z + _sort_value;

            if (_is_hud)
            {
                _z_sort += 100;
            }
        }

        /// <summary>
        /// Drops references without disposing the texture or effect. It also zeroes velocities so a
        /// reused instance does not keep moving.
        /// </summary>
        public void Destroy()
        {
            _alpha_parameter = null;
            _pulsation_parameter = null;
            _saturation_parameter = null;
            _vertical_fill_parameter = null;
            _clock_fill_parameter = null;
            _empty_saturation_parameter = null;
            _fill_saturation_parameter = null;
            _horizontal_fill_parameter = null;
            _texture = null;
            UV = new Rectangle(0, 0, 0, 0);
            _sprite_effect = null;
            _sort_value = 10.0f;

            XVelocity = YVelocity = ZVelocity = 0.0f;
        }

        #endregion 
        #endregion
    }
}
