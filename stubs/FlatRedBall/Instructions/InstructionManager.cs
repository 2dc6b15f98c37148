// Stand-in for the FlatRedBall engine: InstructionManager, which runs the queued instructions of
// the positioned objects SpriteManager updates, once the engine time reaches them, and pauses and
// resumes the engine.
using System.Collections.Generic;
using FlatRedBall.Math.Geometry;

namespace FlatRedBall.Instructions
{
    public static class InstructionManager
    {
        static readonly List<PositionedObject> mBuffer = new List<PositionedObject>();

        // Run by UnpauseEngine: one per object stopped by PauseEngine.
        static readonly InstructionList mUnpauseInstructions = new InstructionList();
        static bool mIsEnginePaused;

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

        /// <summary>
        /// Pauses the engine: every automatically updated positioned object and shape stops
        /// (velocity, acceleration and rotation velocities zeroed) and its instructions wait.
        /// Objects added afterwards are not paused. Calls made while paused are ignored.
        /// </summary>
        public static void PauseEngine()
        {
            if (mIsEnginePaused)
                return;
            mIsEnginePaused = true;

            HashSet<PositionedObject> paused = new HashSet<PositionedObject>();
            foreach (PositionedObject positionedObject in SpriteManager.ManagedPositionedObjects)
            {
                if (paused.Add(positionedObject))
                    mUnpauseInstructions.Add(new PositionedObjectUnpauseInstruction(positionedObject));
            }
            foreach (PositionedObject shape in ShapeManager.AutomaticallyUpdatedShapes)
            {
                if (paused.Add(shape))
                    mUnpauseInstructions.Add(new PositionedObjectUnpauseInstruction(shape));
            }
        }

        /// <summary>
        /// Resumes the engine: every object stopped by PauseEngine gets back its motion, and its
        /// instructions run as much later as the engine was paused.
        /// </summary>
        public static void UnpauseEngine()
        {
            mIsEnginePaused = false;
            for (int i = 0; i < mUnpauseInstructions.Count; i++)
            {
                mUnpauseInstructions[i].Execute();
            }
            mUnpauseInstructions.Clear();
        }
    }
}
