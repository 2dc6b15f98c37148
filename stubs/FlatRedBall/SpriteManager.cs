// Stand-in for the FlatRedBall engine: SpriteManager, which holds the positioned objects the
// engine moves each frame, the registered drawable batches and the camera.
using System.Collections.Generic;
using FlatRedBall.Graphics;

namespace FlatRedBall
{
    public static class SpriteManager
    {
        #region Fields

        static readonly Camera mCamera = new Camera();

        static readonly List<PositionedObject> mManagedPositionedObjects = new List<PositionedObject>();
        static readonly List<IDrawableBatch> mDrawableBatches = new List<IDrawableBatch>();

        static readonly List<PositionedObject> mObjectBuffer = new List<PositionedObject>();
        static readonly List<IDrawableBatch> mUpdateBuffer = new List<IDrawableBatch>();
        static readonly List<IDrawableBatch> mDrawBuffer = new List<IDrawableBatch>();

        #endregion

        #region Properties

        public static Camera Camera
        {
            get { return mCamera; }
        }

        /// <summary>The positioned objects moved automatically each frame.</summary>
        internal static IList<PositionedObject> ManagedPositionedObjects
        {
            get { return mManagedPositionedObjects; }
        }

        #endregion

        #region Positioned objects

        /// <summary>Has the engine move the object every frame (velocity, rotation, attachment, instructions).</summary>
        public static void AddPositionedObject(PositionedObject positionedObjectToManage)
        {
            if (!mManagedPositionedObjects.Contains(positionedObjectToManage))
            {
                mManagedPositionedObjects.Add(positionedObjectToManage);
            }
        }

        /// <summary>Stops moving the object and takes it out of every PositionedObjectList holding it.</summary>
        public static void RemovePositionedObject(PositionedObject objectToRemove)
        {
            mManagedPositionedObjects.Remove(objectToRemove);
            objectToRemove.RemoveSelfFromListsBelongingTo();
        }

        /// <summary>
        /// Stops the engine moving the object; its owner updates it. The object keeps its
        /// position, velocity and attachment.
        /// </summary>
        public static void ConvertToManuallyUpdated(PositionedObject positionedObject)
        {
            mManagedPositionedObjects.Remove(positionedObject);
        }

        #endregion

        #region Drawable batches

        public static void AddDrawableBatch(IDrawableBatch drawableBatch)
        {
            if (!mDrawableBatches.Contains(drawableBatch))
            {
                mDrawableBatches.Add(drawableBatch);
            }
        }

        public static void RemoveDrawableBatch(IDrawableBatch drawableBatch)
        {
            mDrawableBatches.Remove(drawableBatch);
        }

        #endregion

        #region Per-frame

        /// <summary>
        /// Moves every managed object by TimeManager.SecondDifference, then brings attached ones
        /// in line with their parents; moves the camera and keeps it inside its limits; calls
        /// Update on the drawable batches whose UpdateEveryFrame is true.
        /// </summary>
        public static void Update()
        {
            float secondDifference = TimeManager.SecondDifference;
            double currentTime = TimeManager.CurrentTime;

            mObjectBuffer.Clear();
            mObjectBuffer.AddRange(mManagedPositionedObjects);
            for (int i = 0; i < mObjectBuffer.Count; i++)
            {
                mObjectBuffer[i].TimedActivity(secondDifference);
            }
            for (int i = 0; i < mObjectBuffer.Count; i++)
            {
                mObjectBuffer[i].UpdateDependencies(currentTime);
            }
            mObjectBuffer.Clear();

            mCamera.TimedActivity(secondDifference);
            mCamera.UpdateDependencies(currentTime);
            mCamera.KeepInsideLimits();

            mUpdateBuffer.Clear();
            mUpdateBuffer.AddRange(mDrawableBatches);
            for (int i = 0; i < mUpdateBuffer.Count; i++)
            {
                if (mUpdateBuffer[i].UpdateEveryFrame)
                {
                    mUpdateBuffer[i].Update();
                }
            }
            mUpdateBuffer.Clear();
        }

        /// <summary>
        /// Calls Draw(Camera) on every registered drawable batch, in increasing Z; batches with
        /// the same Z are drawn in the order they were added.
        /// </summary>
        public static void Draw()
        {
            mDrawBuffer.Clear();
            mDrawBuffer.AddRange(mDrawableBatches);

            // Insertion sort: stable, and cheap on a list that stays almost sorted between frames.
            for (int i = 1; i < mDrawBuffer.Count; i++)
            {
                IDrawableBatch batch = mDrawBuffer[i];
                float z = batch.Z;
                int j = i - 1;
                while (j >= 0 && mDrawBuffer[j].Z > z)
                {
                    mDrawBuffer[j + 1] = mDrawBuffer[j];
                    j--;
                }
                mDrawBuffer[j + 1] = batch;
            }

            for (int i = 0; i < mDrawBuffer.Count; i++)
            {
                mDrawBuffer[i].Draw(mCamera);
            }
            mDrawBuffer.Clear();
        }

        #endregion
    }
}
