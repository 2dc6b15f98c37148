// Stand-in for the FlatRedBall engine: InputManager, the engine's keyboard, mouse and four
// gamepads, read from MonoGame once per frame by Update.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Input
{
    public static class InputManager
    {
        static Keyboard sKeyboard = new Keyboard();
        static readonly Mouse sMouse = new Mouse();
        static readonly Xbox360GamePad[] sXbox360GamePads = new Xbox360GamePad[]
        {
            new Xbox360GamePad(PlayerIndex.One),
            new Xbox360GamePad(PlayerIndex.Two),
            new Xbox360GamePad(PlayerIndex.Three),
            new Xbox360GamePad(PlayerIndex.Four)
        };

        public static Keyboard Keyboard
        {
            get { return sKeyboard; }
            set { sKeyboard = value; }
        }

        public static Mouse Mouse
        {
            get { return sMouse; }
        }

        /// <summary>The gamepads of players one to four, in that order.</summary>
        public static Xbox360GamePad[] Xbox360GamePads
        {
            get { return sXbox360GamePads; }
        }

        /// <summary>
        /// Reads the devices' current state as both this frame's and the last, so nothing counts
        /// as pushed on the first frame. Called once by FlatRedBallServices.InitializeFlatRedBall.
        /// </summary>
        public static void Initialize()
        {
            Update();
            Update();
        }

        /// <summary>
        /// Reads the keyboard, mouse and gamepads for the new frame; pushed/released compare
        /// with the previous call. Called once per frame by FlatRedBallServices.Update.
        /// </summary>
        public static void Update()
        {
            if (sKeyboard != null)
            {
                sKeyboard.Update();
            }
            sMouse.Update();
            for (int i = 0; i < sXbox360GamePads.Length; i++)
            {
                sXbox360GamePads[i].Update();
            }
        }
    }
}
