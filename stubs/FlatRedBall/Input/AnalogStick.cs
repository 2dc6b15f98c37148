// Stand-in for the FlatRedBall engine: AnalogStick, a gamepad thumbstick, also readable as a
// four-way pad.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Input
{
    public class AnalogStick
    {
        // Deflection along an axis beyond which the stick counts as that pad direction.
        const float DPadThreshold = 0.5f;

        Vector2 mLastPosition;

        /// <summary>Deflection, each axis from -1 to 1 (Y positive up).</summary>
        public Vector2 Position { get; private set; }

        /// <summary>Length of Position.</summary>
        public double Magnitude { get { return Position.Length(); } }

        /// <summary>Angle of Position from the positive X axis in radians, from -π to π.</summary>
        public double Angle { get { return System.Math.Atan2(Position.Y, Position.X); } }

        public bool AsDPadDown(Xbox360GamePad.DPadDirection direction)
        {
            return IsInDirection(Position, direction);
        }

        /// <summary>In the direction this frame and not the frame before.</summary>
        public bool AsDPadPushed(Xbox360GamePad.DPadDirection direction)
        {
            return IsInDirection(Position, direction) && !IsInDirection(mLastPosition, direction);
        }

        internal void Update(Vector2 position)
        {
            mLastPosition = Position;
            Position = position;
        }

        static bool IsInDirection(Vector2 position, Xbox360GamePad.DPadDirection direction)
        {
            switch (direction)
            {
                case Xbox360GamePad.DPadDirection.Up: return position.Y > DPadThreshold;
                case Xbox360GamePad.DPadDirection.Down: return position.Y < -DPadThreshold;
                case Xbox360GamePad.DPadDirection.Left: return position.X < -DPadThreshold;
                case Xbox360GamePad.DPadDirection.Right: return position.X > DPadThreshold;
            }
            return false;
        }
    }
}
