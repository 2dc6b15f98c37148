using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace IxnoVik
{
	/// <summary>
	/// GamePad-Class
	/// handle specific gamepad states and simplifies implementation
	/// </summary>
	public class SPG_GamePad
	{
        

        // GamePadState
        public GamePadState CurrentGamePadState
        {
            get { return _current_gamepad_state; }
            set { _current_gamepad_state = value; }
        }
        public GamePadTriggers Triggers
        {
            get { return _current_gamepad_state.Triggers; }
        }
        public GamePadThumbSticks ThumbSticks
        {
            get { return _current_gamepad_state.ThumbSticks; }
        }
        public PlayerIndex PlayerIndex
        {
            get;
            private set; 
        }


    // GamePad Attributes
    //////////////
    #region Attributes
        private GamePadState _current_gamepad_state; 
        private GamePadState _last_gamepad_state;
    #endregion
        
        /// <summary>
        /// constructor
        /// </summary>
        public SPG_GamePad(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }


    // GamePad Methods
    //////////////
    #region Methods
        /// <summary>
        /// update the last gamepadstate
        /// </summary>
        public void Update()
        {
            // Must run after the checks of the frame and before a new state is set, or
            // ButtonPushed and the stick flick checks would compare a state with itself and never
            // fire.
            _last_gamepad_state = _current_gamepad_state;
        }

        /// <summary>
        /// returns true if the specifies button down
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool ButtonDown(Buttons button)
        {
            bool push = false;  
            if(_current_gamepad_state.IsConnected)
			{
            push = _current_gamepad_state.IsButtonDown(button);
			}
            return push;
        }

        /// <summary>
        /// returns true if the specifies button pushed
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool ButtonPushed(Buttons button)
        {
            bool push = false; 
            if(_current_gamepad_state.IsConnected)
			{
			    // True only on the first frame of a press: down now and up in the state saved by
			    // the last Update. Holding the button gives false from the next frame.
			    push = _current_gamepad_state.IsButtonDown(button) && _last_gamepad_state.IsButtonUp(button);
			}
            return push;
        }

        /// <summary>
        /// returns true if the specifies button released
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool ButtonReleased(Buttons button)
        {
            bool release = false;
            if (_current_gamepad_state.IsConnected)
            {
                // True only on the frame the button is let go: up now and down in the state saved
                // by the last Update. False when the pad is disconnected.
                release = _current_gamepad_state.IsButtonUp(button) && _last_gamepad_state.IsButtonDown(button);
            }
            return release;
        }

        /// <summary>
        /// returns true if the left stick pushed up
        /// </summary>
        /// <returns></returns>
        public bool StickUp()
        {
            // A flick fires once when the smoothed Y crosses 0.5 upward between the saved and the
            // current state. A stick held at 0.8 gives false after the first frame.
            return (LastSmoothThumbSticksLeft().Y < 0.5f) && (SmoothThumbSticksLeft().Y >= 0.5f);
        }

        /// <summary>
        /// returns true if the left stick pushed down
        /// </summary>
        /// <returns></returns>
        public bool StickDown()
        {
            return (LastSmoothThumbSticksLeft().Y > -0.5f) && (SmoothThumbSticksLeft().Y <= -0.5f);
        }

        /// <summary>
        /// returns true if the left stick pushed left
        /// </summary>
        /// <returns></returns>
        public bool StickLeft()
        {
            // This fires when X crosses to -0.5 or less, which is the stick moving left.
            return (LastSmoothThumbSticksLeft().X > -0.5f) && (SmoothThumbSticksLeft().X <= -0.5f);
        }

        /// <summary>
        /// returns true if the left stick pushed right
        /// </summary>
        /// <returns></returns>
        public bool StickRight()
        {
            // This fires when X crosses to +0.5 or more, which is the stick moving right.
            return (LastSmoothThumbSticksLeft().X < 0.5f) && (SmoothThumbSticksLeft().X >= 0.5f);
        }

        /// <summary>
        /// returns smooth thumbstick for smooth movement
        /// </summary>
        /// <returns></returns>
        public Vector2 SmoothThumbSticksLeft()
        {
            float x = _current_gamepad_state.ThumbSticks.Left.X;
            float y = _current_gamepad_state.ThumbSticks.Left.Y;
            // Each axis is clamped to the unit vector in the stick's own direction, so the length
            // never goes past 1 and the sign never flips. For example (0.9, 0.9) gives theta 45°,
            // so each axis is clamped to about 0.707 and the result is about (0.707, 0.707). A
            // value of (0, 0) gives theta 0, so the result is (0, 0).
            float theta = (float)Math.Atan2(y, x);
            float cosTheta = (float)Math.Cos(theta);
            float sinTheta = (float)Math.Sin(theta);
            if (cosTheta > 0)
            {
                x = MathHelper.Clamp(x, 0.0f, cosTheta);
            }
            else
            {
                x = MathHelper.Clamp(x, cosTheta, 0.0f);
            }

            if (sinTheta > 0)
            {
                y = MathHelper.Clamp(y, 0.0f, sinTheta);
            }
            else
            {
                y = MathHelper.Clamp(y, sinTheta, 0.0f);
            }
            return new Vector2(x, y); 
        }

        /// <summary>
        /// returns smooth thumbstick for smooth movement for right stick
        /// </summary>
        /// <returns></returns>
        public Vector2 SmoothThumbSticksRight()
        {
            float x = _current_gamepad_state.ThumbSticks.Right.X;
            float y = _current_gamepad_state.ThumbSticks.Right.Y;
            float theta = (float)Math.Atan2(y, x);
            float cosTheta = (float)Math.Cos(theta);
            float sinTheta = (float)Math.Sin(theta);
            if (cosTheta > 0)
            {
                x = MathHelper.Clamp(x, 0.0f, cosTheta);
            }
            else
            {
                x = MathHelper.Clamp(x, cosTheta, 0.0f);
            }

            if (sinTheta > 0)
            {
                y = MathHelper.Clamp(y, 0.0f, sinTheta);
            }
            else
            {
                y = MathHelper.Clamp(y, sinTheta, 0.0f);
            }
            return new Vector2(x, y); 

        }

        /// <summary>
        /// returns last state of smooth thumbstick
        /// </summary>
        /// <returns></returns>
        private Vector2 LastSmoothThumbSticksLeft()
        {
            // This is the same smoothing as SmoothThumbSticksLeft, applied to the state saved by
            // Update. Keep the two in step, or the flick thresholds will compare values that were
            // shaped in different ways.
            float x = _last_gamepad_state.ThumbSticks.Left.X;
            float y = _last_gamepad_state.ThumbSticks.Left.Y;
            float theta = (float)Math.Atan2(y, x);
            float cosTheta = (float)Math.Cos(theta);
            float sinTheta = (float)Math.Sin(theta);
            if (cosTheta > 0)
            {
                x = MathHelper.Clamp(x, 0.0f, cosTheta);
            }
            else
            {
                x = MathHelper.Clamp(x, cosTheta, 0.0f);
            }

            if (sinTheta > 0)
            {
                y = MathHelper.Clamp(y, 0.0f, sinTheta);
            }
            else
            {
                y = MathHelper.Clamp(y, sinTheta, 0.0f);
            }
            return new Vector2(x, y); 
        }

        /// <summary>
        /// returns last state of the right smooth thumbstick
        /// </summary>
        /// <returns></returns>
        private Vector2 LastSmoothThumbSticksRight()
        {
            float x = _last_gamepad_state.ThumbSticks.Right.X;
            float y = _last_gamepad_state.ThumbSticks.Right.Y;
            float theta = (float)Math.Atan2(y, x);
            float cosTheta = (float)Math.Cos(theta);
            float sinTheta = (float)Math.Sin(theta);
            if (cosTheta > 0)
            {
                x = MathHelper.Clamp(x, 0.0f, cosTheta);
            }
            else
            {
                x = MathHelper.Clamp(x, cosTheta, 0.0f);
            }

            if (sinTheta > 0)
            {
                y = MathHelper.Clamp(y, 0.0f, sinTheta);
            }
            else
            {
                y = MathHelper.Clamp(y, sinTheta, 0.0f);
            }
            return new Vector2(x, y); 
        }

    #endregion Methods



}
}
