// Stand-in for the FlatRedBall engine: InstructionManager, which runs the queued instructions of
// the positioned objects SpriteManager updates, once the engine time reaches them.
using System.Collections.Generic;

namespace FlatRedBall.Instructions
{
    public static class InstructionManager
    {
        static readonly List<PositionedObject> mBuffer = new List<PositionedObject>();

        /// <summary>
        /// Runs the due instructions (TimeToExecute at or before TimeManager.CurrentTime) of
        /// every automatically updated positioned object. Called by FlatRedBallServices.Update.
        /// </summary>
        public static void Update()
        {
            double currentTime = TimeManager.CurrentTime;

            // An instruction may add or remove managed objects, so a copy is walked.
            mBuffer.Clear();
            mBuffer.AddRange(SpriteManager.ManagedPositionedObjects);
            for (int i = 0; i < mBuffer.Count; i++)
            {
                mBuffer[i].Instructions.ExecuteDue(currentTime);
            }
            mBuffer.Clear();
        }
    }
}
