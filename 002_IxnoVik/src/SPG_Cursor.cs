/*
 * Tracks an on-screen cursor that moves by the mouse's relative motion, scaled by Sensitivity,
 * rather than by the mouse's absolute position. Each Update reads the hardware mouse, takes the
 * difference from the previous reading and adds it to the last cursor position, then clamps the
 * result inside the viewport. While the game is active, it also moves the real mouse back inside
 * the same margin, so motion near the window edge keeps producing deltas. LoadContent must run
 * before Draw can show anything, and Initialize sets all tracked positions to one starting point.
 * CalculateCursorRay turns the cursor pixel into a world-space ray.
 */
using System;
using System.Linq;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using IxnoVik.GraphicEngine;

namespace IxnoVik
{
    /// <summary>
    /// Cursor-Class 
    /// handles the interpretation of the inputs for the cursor image
    /// </summary>
    public class SPG_Cursor
    {

        /// <summary>
        /// Margin in pixels kept between the cursor and each viewport edge; with an 800-pixel-wide
        /// viewport, X is held in [25, 775].
        /// </summary>
        private const float BORDER_THRESHOLD = 25.0f; 

    // Attributes
    /////////////////////
    #region Attributes
        
        // texture for cursor
        Texture2D _cursor_texture; 
        /// <summary>
        /// Half the texture size; Draw passes it as the sprite origin so the image is centred on
        /// the cursor position.
        /// </summary>
        Vector2 _texture_center;

        // cursor sensitivity
        public float Sensitivity; 

        // cursor vectors
        private Vector2 _position; 
        /// <summary>
        /// Hardware mouse position read this frame, clamped into the border margin when the game is
        /// active.
        /// </summary>
        private Vector2 _real_position;
        /// <summary>
        /// Mouse reading from the end of the previous Update; each frame's delta is measured from
        /// it.
        /// </summary>
        private Vector2 _last_real_position; 
        /// <summary>
        /// Cursor position the next delta is added to; CenterPosition overwrites it.
        /// </summary>
        private Vector2 _last_position;
        /// <summary>
        /// Set only in Initialize; no other method here reads or writes it.
        /// </summary>
        private Vector2 _clamp_position; 

        // Rendering options
        public bool DrawCursor = false;
        /// <summary>
        /// While true, Update returns at once, so neither the cursor nor the stored last mouse
        /// reading changes.
        /// </summary>
        public bool Freeze = false; 
    #endregion

    // properties
    #region Properties
        public Vector2 Position 
        { 
            // Viewport pixel coordinates of the cursor centre, also used as the screen point for
            // CalculateCursorRay.
            get  
            { 
                return _position; 
            } 

        }
    #endregion Properities

    // constructor
    ////////////////
    #region Constructors
        /// <summary>
        /// constructor 
        /// </summary>
        public SPG_Cursor() 
        {
            // Defaults: hidden, one-to-one movement, not frozen.
            DrawCursor = false;
            Sensitivity = 1.0f;
            Freeze = false; 
        }
    #endregion Constructor

    // methods 
    ////////////
    #region Methods
        /// <summary>
        /// load texture 
        /// </summary>
        public void LoadContent()
        {
            // Draw skips drawing until this has loaded the texture.
            _cursor_texture = RenderManager.Instance.StaticContent.Load<Texture2D>("HUD/InGame/cursor");
            _texture_center = new Vector2(_cursor_texture.Width * 0.5f, _cursor_texture.Height * 0.5f);
        }


        /// <summary>
        /// init values
        /// </summary>
        public void Initialize()
        {
            // center position at game boot

            Viewport viewport = FlatRedBallServices.GraphicsDevice.Viewport; 
            // Moves the OS mouse to the viewport centre before the cursor's start position is read
            // from the input manager.
            Mouse.SetPosition(viewport.Width / 2, FlatRedBallServices.GraphicsDevice.Viewport.Height / 2);
            _position.X = (float)FlatRedBall.Input.InputManager.Mouse.X; 
            _position.Y = (float)FlatRedBall.Input.InputManager.Mouse.Y;
            // All reference points start equal, so the first Update measures its delta from this
            // one starting point.
            _last_position = _position;  
            _last_real_position = _position;
            _clamp_position = _position;

        }


        /// <summary>
        /// draw cursor
        /// </summary>
        public void Draw()
        {
            // Draw does nothing until LoadContent has run and DrawCursor is true.
            if (_cursor_texture != null)
            {
                if (DrawCursor)
                {
                    // Uses its own Begin/End pair, so it is independent of any other sprite batch
                    // state.
                    RenderManager.Instance.SpriteBatch.Begin();
                    RenderManager.Instance.SpriteBatch.Draw(_cursor_texture, _position, null, Color.White, 0.0f, _texture_center, 1.0f, SpriteEffects.None, 0);
                    RenderManager.Instance.SpriteBatch.End();
                }
            }
        }

        /// <summary>
        /// center cursor position 
        /// </summary>
        public void CenterPosition()
        {
            // Only the reference point moves; the visible Position changes on the next unfrozen
            // Update, when that frame's delta is added to the centre and clamped.
            _last_position = new Vector2(FlatRedBallServices.GraphicsDevice.Viewport.Width / 2, FlatRedBallServices.GraphicsDevice.Viewport.Height / 2);
        }


        /// <summary>
        /// sets new vector-position for cursor and set cursor to the position on screen
        /// </summary>
        public void Update()
        {
            if(Freeze)
            {
                // _last_real_position is not updated while frozen, so the first Update after
                // unfreezing applies all mouse motion made during the freeze.
                return; 
            }

            _real_position.X = FlatRedBall.Input.InputManager.Mouse.X;
            _real_position.Y = FlatRedBall.Input.InputManager.Mouse.Y;

            // Example: the mouse goes from 400 to 410 with Sensitivity 2, so the cursor moves 20
            // pixels before clamping.
            float x_difference = _real_position.X - _last_real_position.X;
            float y_difference = _real_position.Y - _last_real_position.Y;

            // position in the hud 
            _position.X = _last_position.X + x_difference * Sensitivity;
            _position.Y = _last_position.Y + y_difference * Sensitivity;
            // Clamping before storing _last_position keeps later deltas from building up past the
            // edge.
            _position.X = MathHelper.Clamp(_position.X, BORDER_THRESHOLD, FlatRedBallServices.GraphicsDevice.Viewport.Width - BORDER_THRESHOLD);
            _position.Y = MathHelper.Clamp(_position.Y, BORDER_THRESHOLD, FlatRedBallServices.GraphicsDevice.Viewport.Height - BORDER_THRESHOLD); 
            _last_position = _position;


            // The mouse is only warped while the game window is active.
            if(SP_Game.Instance.IsActive) 
            {
                // Moving the real mouse back inside the margin lets it keep moving toward the
                // edge. For example, a reading of 790 in an 800-wide viewport is reset to 775, and
                // the next move of +10 is still seen.
                _real_position.X = MathHelper.Clamp(_real_position.X, BORDER_THRESHOLD, FlatRedBallServices.GraphicsDevice.Viewport.Width - BORDER_THRESHOLD);
                _real_position.Y = MathHelper.Clamp(_real_position.Y, BORDER_THRESHOLD, FlatRedBallServices.GraphicsDevice.Viewport.Height - BORDER_THRESHOLD); 
                // position on windows
                Mouse.SetPosition((int)_real_position.X, (int)_real_position.Y);
            }

            // Stores the clamped value, matching where the mouse was just moved when the game is
            // active.
            _last_real_position = _real_position; 
        }


        /// <summary>
        /// Calculates ray from cursor position by unprojecting 2D cursor to 3D position
        /// </summary>
        /// <param name="projectionMatrix"></param>
        /// <param name="viewMatrix"></param>
        /// <returns></returns>
        public Microsoft.Xna.Framework.Ray CalculateCursorRay(Microsoft.Xna.Framework.Matrix projectionMatrix, Microsoft.Xna.Framework.Matrix viewMatrix)
        {

            // Depth 0 and 1 select the near and far clip planes for the same screen point.
            Microsoft.Xna.Framework.Vector3 near_source = new Microsoft.Xna.Framework.Vector3(Position, 0f);
            Microsoft.Xna.Framework.Vector3 far_source = new Microsoft.Xna.Framework.Vector3(Position, 1f);
            Microsoft.Xna.Framework.Vector3 near_point, far_point;

            // The world matrix is identity, so the points come out in the space the view matrix
            // maps from.
            near_point = FlatRedBallServices.GraphicsDevice.Viewport.Unproject(near_source, projectionMatrix, viewMatrix, Microsoft.Xna.Framework.Matrix.Identity);
            far_point = FlatRedBallServices.GraphicsDevice.Viewport.Unproject(far_source, projectionMatrix, viewMatrix, Microsoft.Xna.Framework.Matrix.Identity);

            // The ray starts on the near plane and points through the far-plane point, with a
            // unit-length direction.
            Microsoft.Xna.Framework.Vector3 cursor_direction = far_point - near_point;
            cursor_direction.Normalize();

            return new Microsoft.Xna.Framework.Ray(near_point, cursor_direction);
        }

		#endregion Methods

		
}
}
