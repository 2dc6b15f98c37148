// Stand-in for the state of a joystick of the DirectInput API the game calls (SlimDX.DirectInput.JoystickState).
namespace SlimDX.DirectInput
{
    /// <summary>
    /// What a game controller reports: axes from 0 to 65535 (growing rightwards and downwards),
    /// buttons, and hats in hundredths of a degree clockwise from up (-1 when centred). A new
    /// state is a pad at rest. Only a test's own call changes one, as a player moves the pad.
    /// </summary>
    public sealed class JoystickState
    {
        private const int CENTER = 32767;

        private readonly bool[] _buttons = new bool[128];
        private readonly int[] _point_of_view_controllers = new int[] { -1, -1, -1, -1 };

        public JoystickState()
        {
            X = Y = Z = RotationZ = CENTER;
        }

        /// <summary>The X axis (on a pad, the left stick across).</summary>
        public int X { get; set; }

        /// <summary>The Y axis (on a pad, the left stick up and down).</summary>
        public int Y { get; set; }

        /// <summary>The Z axis (on a pad, the right stick across).</summary>
        public int Z { get; set; }

        /// <summary>The Z rotation (on a pad, the right stick up and down).</summary>
        public int RotationZ { get; set; }

        /// <summary>
        /// Whether each button is down, in DirectInput's numbering from 0.
        /// </summary>
        public bool[] GetButtons()
        {
            return _buttons;
        }

        /// <summary>
        /// The position of each hat.
        /// </summary>
        public int[] GetPointOfViewControllers()
        {
            return _point_of_view_controllers;
        }
    }
}
