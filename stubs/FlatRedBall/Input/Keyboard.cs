// Stand-in for the FlatRedBall engine: Keyboard, the keyboard state of this frame and the last.
using Microsoft.Xna.Framework.Input;
using XnaKeyboard = Microsoft.Xna.Framework.Input.Keyboard;

namespace FlatRedBall.Input
{
    public class Keyboard
    {
        KeyboardState mLastState;
        KeyboardState mState;

        /// <summary>Down this frame.</summary>
        public bool KeyDown(Keys key)
        {
            return mState.IsKeyDown(key);
        }

        /// <summary>Down this frame and up the frame before.</summary>
        public bool KeyPushed(Keys key)
        {
            return mState.IsKeyDown(key) && !mLastState.IsKeyDown(key);
        }

        /// <summary>Up this frame and down the frame before.</summary>
        public bool KeyReleased(Keys key)
        {
            return !mState.IsKeyDown(key) && mLastState.IsKeyDown(key);
        }

        internal void Update()
        {
            mLastState = mState;
            mState = XnaKeyboard.GetState();
        }
    }
}
