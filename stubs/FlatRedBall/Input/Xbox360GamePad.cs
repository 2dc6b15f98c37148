// Stand-in for the FlatRedBall engine: Xbox360GamePad, one player's gamepad state of this frame
// and the last, read from MonoGame's GamePad.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FlatRedBall.Input
{
    public class Xbox360GamePad
    {
        public enum Button
        {
            A,
            B,
            X,
            Y,
            LeftShoulder,
            RightShoulder,
            Back,
            Start,
            DPadUp,
            DPadDown,
            DPadLeft,
            DPadRight,
            LeftTrigger,
            RightTrigger
        }

        public enum DPadDirection
        {
            Up,
            Down,
            Left,
            Right
        }

        readonly PlayerIndex mPlayerIndex;
        GamePadState mLastState;
        GamePadState mState;

        readonly AnalogStick mLeftStick = new AnalogStick();
        readonly AnalogStick mRightStick = new AnalogStick();
        readonly AnalogButton mLeftTrigger = new AnalogButton();
        readonly AnalogButton mRightTrigger = new AnalogButton();

        internal Xbox360GamePad(PlayerIndex playerIndex)
        {
            mPlayerIndex = playerIndex;
        }

        public bool IsConnected { get { return mState.IsConnected; } }

        public AnalogStick LeftStick { get { return mLeftStick; } }
        public AnalogStick RightStick { get { return mRightStick; } }
        public AnalogButton LeftTrigger { get { return mLeftTrigger; } }
        public AnalogButton RightTrigger { get { return mRightTrigger; } }

        public bool ButtonDown(Button button)
        {
            return mState.IsButtonDown(ToButtons(button));
        }

        public bool ButtonPushed(Button button)
        {
            Buttons buttons = ToButtons(button);
            return mState.IsButtonDown(buttons) && !mLastState.IsButtonDown(buttons);
        }

        public bool ButtonReleased(Button button)
        {
            Buttons buttons = ToButtons(button);
            return !mState.IsButtonDown(buttons) && mLastState.IsButtonDown(buttons);
        }

        /// <summary>Sets the motor speeds (0 to 1); false when the pad does not take them.</summary>
        public bool SetVibration(float leftMotor, float rightMotor)
        {
            return GamePad.SetVibration(mPlayerIndex, leftMotor, rightMotor);
        }

        internal void Update()
        {
            mLastState = mState;
            mState = GamePad.GetState(mPlayerIndex);
            mLeftStick.Update(mState.ThumbSticks.Left);
            mRightStick.Update(mState.ThumbSticks.Right);
            mLeftTrigger.Update(mState.Triggers.Left);
            mRightTrigger.Update(mState.Triggers.Right);
        }

        static Buttons ToButtons(Button button)
        {
            switch (button)
            {
                case Button.A: return Buttons.A;
                case Button.B: return Buttons.B;
                case Button.X: return Buttons.X;
                case Button.Y: return Buttons.Y;
                case Button.LeftShoulder: return Buttons.LeftShoulder;
                case Button.RightShoulder: return Buttons.RightShoulder;
                case Button.Back: return Buttons.Back;
                case Button.Start: return Buttons.Start;
                case Button.DPadUp: return Buttons.DPadUp;
                case Button.DPadDown: return Buttons.DPadDown;
                case Button.DPadLeft: return Buttons.DPadLeft;
                case Button.DPadRight: return Buttons.DPadRight;
                case Button.LeftTrigger: return Buttons.LeftTrigger;
                default: return Buttons.RightTrigger;
            }
        }
    }
}
