// Stand-in for the FlatRedBall engine: PositionedObjectUnpauseInstruction, made when the engine
// pauses a positioned object. It stops the object and, when run on unpause, gives it back its
// motion and its instructions, delayed by the time the engine was paused.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Instructions
{
    internal class PositionedObjectUnpauseInstruction : Instruction
    {
        readonly PositionedObject mTarget;
        readonly Vector3 mVelocity;
        readonly Vector3 mAcceleration;
        readonly float mRotationXVelocity;
        readonly float mRotationYVelocity;
        readonly float mRotationZVelocity;
        readonly float mRelativeRotationZVelocity;
        readonly Instruction[] mInstructions;
        readonly double mTimePaused;

        /// <summary>
        /// Keeps the object's velocity, acceleration, rotation velocities and waiting
        /// instructions, then zeroes the former and takes the instructions off the object.
        /// </summary>
        public PositionedObjectUnpauseInstruction(PositionedObject target)
        {
            mTarget = target;
            mVelocity = target.Velocity;
            mAcceleration = target.Acceleration;
            mRotationXVelocity = target.RotationXVelocity;
            mRotationYVelocity = target.RotationYVelocity;
            mRotationZVelocity = target.RotationZVelocity;
            mRelativeRotationZVelocity = target.RelativeRotationZVelocity;
            mInstructions = target.Instructions.ToArray();
            mTimePaused = TimeManager.CurrentTime;

            target.Velocity = Vector3.Zero;
            target.Acceleration = Vector3.Zero;
            target.RotationXVelocity = 0;
            target.RotationYVelocity = 0;
            target.RotationZVelocity = 0;
            target.RelativeRotationZVelocity = 0;
            target.Instructions.Clear();
        }

        /// <summary>
        /// Gives the object back what it had when paused; its instructions run as much later as
        /// the engine was paused.
        /// </summary>
        public override void Execute()
        {
            mTarget.Velocity = mVelocity;
            mTarget.Acceleration = mAcceleration;
            mTarget.RotationXVelocity = mRotationXVelocity;
            mTarget.RotationYVelocity = mRotationYVelocity;
            mTarget.RotationZVelocity = mRotationZVelocity;
            mTarget.RelativeRotationZVelocity = mRelativeRotationZVelocity;

            double pausedFor = TimeManager.CurrentTime - mTimePaused;
            foreach (Instruction instruction in mInstructions)
            {
                instruction.TimeToExecute += pausedFor;
                mTarget.Instructions.Add(instruction);
            }
        }
    }
}
