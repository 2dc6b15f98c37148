// Stand-in for the FlatRedBall engine: AnalogButton, a gamepad trigger.
namespace FlatRedBall.Input
{
    public class AnalogButton
    {
        /// <summary>How far the trigger is pressed, from 0 (released) to 1 (fully pressed).</summary>
        public float Position { get; private set; }

        internal void Update(float position)
        {
            Position = position;
        }
    }
}
