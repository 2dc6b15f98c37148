// Stand-in for the FlatRedBall engine: Mouse, the mouse state of this frame and the last.
using Microsoft.Xna.Framework.Input;
using XnaMouse = Microsoft.Xna.Framework.Input.Mouse;

namespace FlatRedBall.Input
{
    public class Mouse
    {
        public enum MouseButtons
        {
            LeftButton,
            RightButton,
            MiddleButton,
            X1Button,
            X2Button
        }

        // One notch of the wheel as MonoGame counts it.
        const float WheelUnitsPerNotch = 120.0f;

        MouseState mLastState;
        MouseState mState;
        bool mHasState;

        /// <summary>Cursor X in pixels from the window's left edge.</summary>
        public int X { get { return mState.X; } }

        /// <summary>Cursor Y in pixels from the window's top edge.</summary>
        public int Y { get { return mState.Y; } }

        /// <summary>Wheel movement since the last frame in notches (positive away from the user).</summary>
        public float ScrollWheel { get; private set; }

        public bool ButtonDown(MouseButtons button)
        {
            return IsDown(mState, button);
        }

        public bool ButtonPushed(MouseButtons button)
        {
            return IsDown(mState, button) && !IsDown(mLastState, button);
        }

        public bool ButtonReleased(MouseButtons button)
        {
            return !IsDown(mState, button) && IsDown(mLastState, button);
        }

        internal void Update()
        {
            mLastState = mState;
            mState = XnaMouse.GetState();
            ScrollWheel = mHasState
                ? (mState.ScrollWheelValue - mLastState.ScrollWheelValue) / WheelUnitsPerNotch
                : 0;
            mHasState = true;
        }

        static bool IsDown(MouseState state, MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.LeftButton: return state.LeftButton == ButtonState.Pressed;
                case MouseButtons.RightButton: return state.RightButton == ButtonState.Pressed;
                case MouseButtons.MiddleButton: return state.MiddleButton == ButtonState.Pressed;
                case MouseButtons.X1Button: return state.XButton1 == ButtonState.Pressed;
                case MouseButtons.X2Button: return state.XButton2 == ButtonState.Pressed;
            }
            return false;
        }
    }
}
