using System;
using System.Globalization;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall;

using IxnoVik.GraphicEngine;
using IxnoVik.GraphicEngine.DrawableBatches;

namespace IxnoVik.HUD
{
    /// <summary>
    /// A HUD window: a sprite drawn in screen space by the render manager, with an optional text
    /// drawn over it by HUDManager.
    /// Position is in fractions of the parent window (0,0 its top-left corner, 1,1 its bottom-right
    /// corner), or of the screen for a window without parent. RealPosition is the resulting centre
    /// in pixels, with the depth as Z; it is computed when Position or ParentWindow is set.
    /// TextPosition is in fractions of the window itself; the text starts there, or is centred
    /// there when TextCentered is set. A window without texture has no size, so its text sits on
    /// RealPosition.
    /// </summary>
    public class HUD_Sprite
    {
        #region Fields

        private string _name;
        private HUD_Sprite _parent_window;
        private SPG_SpriteDrawableBatch _drawable_batch;

        private Vector2 _position;
        private Vector3 _real_position;
        private Vector2 _scale = Vector2.One;
        private bool _visible = true;

        private StringBuilder _text = new StringBuilder();
        private Color _text_color = Color.White;
        private int _text_font_size = 14;
        private Vector2 _text_position = Vector2.Zero;
        private bool _text_centered = false;
        private float _text_scale = 1.0f;
        private bool _stroke = false;
        private bool _active_text_pulsation = false;

        // The text is revealed one character every _text_speed seconds after Open; _text_timer is
        // the time left until all of it shows.
        private float _text_speed = 0.0f;
        private float _text_timer = 0.0f;

        // Set by Close: the window hides at its next Update.
        private bool _closing = false;

        // Scale pulsation: from min to max and back to min over _pulsation_duration seconds,
        // repeated when _pulsation_loop is set.
        private bool _pulsation_active = false;
        private bool _pulsation_loop = false;
        private float _pulsation_duration;
        private float _pulsation_min;
        private float _pulsation_max;
        private float _pulsation_time;
        private float _pulsation_scale = 1.0f;

        #endregion

        #region Constructors

        public HUD_Sprite(string name, Vector2 position, Texture2D texture, HUD_Sprite parent_window)
        {
            _name = name;
            _parent_window = parent_window;

            // Every window has a HUD batch, even without texture, because HUDManager draws the
            // text of a window when the render manager draws its batch. The batch is null only when
            // the render manager's sprite pool is used up.
            _drawable_batch = RenderManager.Instance.AddSprite(texture, 1.0f, true, 0.0f, RenderManager.Instance.HUDSpriteEffect, true);

            // A child window starts at the depth of its parent.
            if (_parent_window != null)
                _real_position.Z = _parent_window.Depth;
            else if (_drawable_batch != null)
                _real_position.Z = _drawable_batch.Z;

            Position = position;
        }

        public HUD_Sprite(string name, Vector2 position, Texture2D texture, Rectangle uv, HUD_Sprite parent_window)
            : this(name, position, texture, parent_window)
        {
            if (_drawable_batch != null)
                _drawable_batch.UV = uv;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
        }

        public SPG_SpriteDrawableBatch DrawableBatch
        {
            get { return _drawable_batch; }
        }

        public HUD_Sprite ParentWindow
        {
            get { return _parent_window; }
            set
            {
                _parent_window = value;
                UpdateRealPosition();
            }
        }

        /// <summary>
        /// Fractions of the parent window, or of the screen for a window without parent.
        /// </summary>
        public Vector2 Position
        {
            get { return _position; }
            set
            {
                _position = value;
                UpdateRealPosition();
            }
        }

        /// <summary>
        /// Centre in pixels, with the depth as Z. Setting it moves the window there and updates
        /// Position to match.
        /// </summary>
        public Vector3 RealPosition
        {
            get { return _real_position; }
            set
            {
                _real_position = value;

                Vector2 origin, area;
                GetParentArea(out origin, out area);
                if (area.X != 0.0f)
                    _position.X = (_real_position.X - origin.X) / area.X;
                if (area.Y != 0.0f)
                    _position.Y = (_real_position.Y - origin.Y) / area.Y;

                ApplyRealPosition();
            }
        }

        /// <summary>
        /// Draw order: the render manager draws higher depths first, so a lower depth is in front.
        /// The sprite list is only resorted by RenderManager.ReOrderSpriteListByZ.
        /// </summary>
        public float Depth
        {
            get { return _real_position.Z; }
            set
            {
                _real_position.Z = value;
                ApplyRealPosition();
            }
        }

        public Vector2 Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                if (_drawable_batch != null && !_pulsation_active)
                    _drawable_batch.Scale = _scale;
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                _closing = false;
                if (_drawable_batch != null)
                    _drawable_batch.Visible = value;
            }
        }

        public Texture2D Texture
        {
            get { return (_drawable_batch != null) ? _drawable_batch.Texture : null; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.Texture = value;
            }
        }

        /// <summary>
        /// Opacity of the window, 0 to 255.
        /// </summary>
        public int Alpha
        {
            get { return (_drawable_batch != null) ? _drawable_batch.Alpha : 255; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.Alpha = value;
            }
        }

        public bool AlphaMode
        {
            get { return _drawable_batch != null && _drawable_batch.AlphaMode; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.AlphaMode = value;
            }
        }

        public float Saturation
        {
            get { return (_drawable_batch != null) ? _drawable_batch.Saturation : 0.0f; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.Saturation = value;
            }
        }

        /// <summary>
        /// Speed of the shader pulsation of the window; 0 turns it off.
        /// </summary>
        public float Pulsation
        {
            get { return (_drawable_batch != null) ? _drawable_batch.Pulsation : 0.0f; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.Pulsation = value;
            }
        }

        public float HorizontalFill
        {
            get { return (_drawable_batch != null) ? _drawable_batch.HorizontalFill : 1.0f; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.HorizontalFill = value;
            }
        }

        public float VerticalFill
        {
            get { return (_drawable_batch != null) ? _drawable_batch.VerticalFill : 1.0f; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.VerticalFill = value;
            }
        }

        public float ClockFill
        {
            get { return (_drawable_batch != null) ? _drawable_batch.ClockFill : 1.0f; }
            set
            {
                if (_drawable_batch != null)
                    _drawable_batch.ClockFill = value;
            }
        }

        /// <summary>
        /// The text of the window. It can be edited in place; SetText replaces it.
        /// </summary>
        public StringBuilder Text
        {
            get { return _text; }
        }

        public Color TextColor
        {
            get { return _text_color; }
            set { _text_color = value; }
        }

        /// <summary>
        /// 10, 12, 14, 16 or 18, the sizes of the HUD fonts. Other values take the next size up,
        /// at most 18.
        /// </summary>
        public int TextFontSize
        {
            get { return _text_font_size; }
            set { _text_font_size = value; }
        }

        /// <summary>
        /// Fractions of the window where the text starts, or its centre when TextCentered is set.
        /// </summary>
        public Vector2 TextPosition
        {
            get { return _text_position; }
            set { _text_position = value; }
        }

        public bool TextCentered
        {
            get { return _text_centered; }
            set { _text_centered = value; }
        }

        public float TextScale
        {
            get { return _text_scale; }
            set { _text_scale = value; }
        }

        /// <summary>
        /// Draws a black outline around the text.
        /// </summary>
        public bool Stroke
        {
            get { return _stroke; }
            set { _stroke = value; }
        }

        /// <summary>
        /// The text follows the scale pulsation started by AddScalePulsation.
        /// </summary>
        public bool ActiveTextPulsation
        {
            get { return _active_text_pulsation; }
            set { _active_text_pulsation = value; }
        }

        /// <summary>
        /// Seconds per character when the text is revealed by Open; 0 shows it at once. Setting
        /// it starts the reveal of the current text.
        /// </summary>
        public float TextSpeed
        {
            get { return _text_speed; }
            set
            {
                _text_speed = value;
                _text_timer = _text.Length * _text_speed;
            }
        }

        /// <summary>
        /// Seconds until the whole text shows; exactly 0 once it does. Setting it to 0 shows the
        /// whole text at once.
        /// </summary>
        public float TextTimer
        {
            get { return _text_timer; }
            set { _text_timer = value; }
        }

        #endregion

        #region Methods

        public void SetText(string text)
        {
            _text.Clear();
            _text.Append(text);
        }

        public void SetTextColor(int r, int g, int b)
        {
            _text_color = new Color(r, g, b);
        }

        /// <summary>
        /// Shows the window and starts its opening: the text is revealed at TextSpeed.
        /// </summary>
        public void Open()
        {
            Visible = true;
            _text_timer = _text.Length * _text_speed;
        }

        /// <summary>
        /// Starts the closing: the window hides at its next Update. The screens run before the HUD
        /// in a frame, so a window the HUD closes on a press (the dialog box) is still open when
        /// the screen reads that press, the frame after.
        /// </summary>
        public void Close()
        {
            _closing = true;
            _text_timer = 0.0f;
        }

        /// <summary>
        /// Ends a running opening, so the whole text shows.
        /// </summary>
        public void ResetOpening()
        {
            _text_timer = 0.0f;
        }

        /// <summary>
        /// Makes the window scale go from min_scale to max_scale and back to min_scale over
        /// duration seconds, once, or over and over when loop is set. Once a single pulsation is
        /// over, the window is back at Scale.
        /// </summary>
        public void AddScalePulsation(float duration, float min_scale, float max_scale, bool loop = false)
        {
            _pulsation_duration = duration;
            _pulsation_min = min_scale;
            _pulsation_max = max_scale;
            _pulsation_loop = loop;
            _pulsation_time = 0.0f;
            _pulsation_scale = min_scale;
            _pulsation_active = duration > 0.0f;
            if (_drawable_batch != null)
                _drawable_batch.Scale = _pulsation_active ? new Vector2(_pulsation_scale) : _scale;
        }

        /// <summary>
        /// Writes a score with its thousands grouped, for example 1,500,000.
        /// </summary>
        public void ScorePrettyPrint(int score)
        {
            _text.Clear();
            _text.Append(score.ToString("N0", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes a duration as two two-digit parts: minutes'seconds when the value is in seconds
        /// (95 gives 01'35), hours h minutes when it is in minutes (122 gives 02h02).
        /// </summary>
        public void TimePrettyPrint(int time, bool seconds)
        {
            _text.Clear();
            if (seconds)
                _text.AppendFormat("{0:00}'{1:00}", time / 60, time % 60);
            else
                _text.AppendFormat("{0:00}h{1:00}", time / 60, time % 60);
        }

        /// <summary>
        /// Advances the text reveal and the scale pulsation. HUDManager calls it once per frame.
        /// </summary>
        public void Update()
        {
            float elapsed = TimeManager.SecondDifference;

            if (_closing)
                Visible = false;

            if (_text_timer > 0.0f)
            {
                _text_timer -= elapsed;
                if (_text_timer < 0.0f)
                    _text_timer = 0.0f;
            }

            if (_pulsation_active)
            {
                _pulsation_time += elapsed;
                if (!_pulsation_loop && _pulsation_time >= _pulsation_duration)
                {
                    _pulsation_active = false;
                    _pulsation_scale = 1.0f;
                    if (_drawable_batch != null)
                        _drawable_batch.Scale = _scale;
                }
                else
                {
                    float phase = (_pulsation_time % _pulsation_duration) / _pulsation_duration;
                    _pulsation_scale = _pulsation_min + (_pulsation_max - _pulsation_min) * 0.5f * (1.0f - (float)Math.Cos(phase * MathHelper.TwoPi));
                    if (_drawable_batch != null)
                        _drawable_batch.Scale = new Vector2(_pulsation_scale);
                }
            }
        }

        /// <summary>
        /// Draws the text. The caller has begun the render manager's SpriteBatch.
        /// </summary>
        public void DrawString()
        {
            if (!_visible || _text.Length == 0)
                return;

            SpriteFont font = GetFont();
            if (font == null)
                return;

            string text = _text.ToString();
            // While the text is being revealed, only the characters whose time has come show.
            if (_text_timer > 0.0f && _text_speed > 0.0f)
            {
                int hidden = (int)Math.Ceiling(_text_timer / _text_speed);
                text = text.Substring(0, Math.Max(0, text.Length - hidden));
                if (text.Length == 0)
                    return;
            }

            Vector2 size = GetSize();
            Vector2 position = new Vector2(_real_position.X - size.X * 0.5f + _text_position.X * size.X,
                                           _real_position.Y - size.Y * 0.5f + _text_position.Y * size.Y);

            float scale = _text_scale;
            if (_active_text_pulsation && _pulsation_active)
                scale *= _pulsation_scale;

            Vector2 origin = Vector2.Zero;
            if (_text_centered)
                origin = font.MeasureString(text) * 0.5f;

            SpriteBatch sprite_batch = RenderManager.Instance.SpriteBatch;

            if (_stroke)
            {
                Color stroke_color = new Color((byte)0, (byte)0, (byte)0, _text_color.A);
                sprite_batch.DrawString(font, text, position + new Vector2(-1, 0), stroke_color, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
                sprite_batch.DrawString(font, text, position + new Vector2(1, 0), stroke_color, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
                sprite_batch.DrawString(font, text, position + new Vector2(0, -1), stroke_color, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
                sprite_batch.DrawString(font, text, position + new Vector2(0, 1), stroke_color, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
            }

            sprite_batch.DrawString(font, text, position, _text_color, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Gives the batch back to the render manager. The window is not drawn any more.
        /// </summary>
        public void Destroy()
        {
            if (_drawable_batch != null)
            {
                RenderManager.Instance.RemoveSprite(_drawable_batch);
                _drawable_batch = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Size in pixels: the texture region times Scale; none without texture.
        /// </summary>
        private Vector2 GetSize()
        {
            if (_drawable_batch == null || _drawable_batch.Texture == null)
                return Vector2.Zero;
            return new Vector2(_drawable_batch.UV.Width * _scale.X, _drawable_batch.UV.Height * _scale.Y);
        }

        /// <summary>
        /// Top-left corner and size in pixels of the area Position is measured in.
        /// </summary>
        private void GetParentArea(out Vector2 origin, out Vector2 area)
        {
            if (_parent_window != null)
            {
                area = _parent_window.GetSize();
                origin = new Vector2(_parent_window.RealPosition.X - area.X * 0.5f, _parent_window.RealPosition.Y - area.Y * 0.5f);
            }
            else
            {
                Viewport viewport = FlatRedBallServices.GraphicsDevice.Viewport;
                area = new Vector2(viewport.Width, viewport.Height);
                origin = Vector2.Zero;
            }
        }

        private void UpdateRealPosition()
        {
            Vector2 origin, area;
            GetParentArea(out origin, out area);
            _real_position.X = origin.X + _position.X * area.X;
            _real_position.Y = origin.Y + _position.Y * area.Y;
            ApplyRealPosition();
        }

        private void ApplyRealPosition()
        {
            if (_drawable_batch != null)
                _drawable_batch.Position = _real_position;
        }

        private SpriteFont GetFont()
        {
            if (_text_font_size <= 10)
                return HUDManager.HUD_Font_10;
            if (_text_font_size <= 12)
                return HUDManager.HUD_Font_12;
            if (_text_font_size <= 14)
                return HUDManager.HUD_Font_14;
            if (_text_font_size <= 16)
                return HUDManager.HUD_Font_16;
            return HUDManager.HUD_Font_18;
        }

        #endregion
    }
}
