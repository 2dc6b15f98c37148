/*
 * Sets up one room's waves: a BaseRoomWaves subclass that builds five ScoreLevel tiers, fixes the
 * room's name, background, camera bounds, exit timer and per-tier money and score, and passes
 * per-frame activity and teardown on to its child lists. InitializeEntity creates the lists and
 * tiers, AddToManagersBottomUp registers and attaches each tier, and PostInitialize writes the
 * room settings. Activity, Destroy and ConvertToManuallyUpdated then walk the same child lists.
 * Static loading is tracked by class-wide flags that the content manager clears through
 * UnloadStaticContent.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using EasyPak;
using System.Linq;
using IxnoVik.Entities;
using FlatRedBall.Math.Splines;
using FlatRedBall.Input;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    public class Jungle_S_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Each tier is created in InitializeEntity and also added to ScoreLevels, so the field and
        /// the list entry are the same object.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Reads and writes the static value on BaseRoomWaves, so every room type built this way
        /// shares one name, and setting it here changes it for all of them.
        /// </summary>
        public static new string ContentManagerName
        {
            get
            {
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }
        public Jungle_S_3(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        /// <summary>
        /// Stores this instance's name again after the base constructor, overwriting the shared
        /// static value.
        /// </summary>
        public Jungle_S_3(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        /// <summary>
        /// Builds every list and tier before calling base.InitializeEntity, so anything reached
        /// through that call already sees them populated. Tiers are made with addToManagers false
        /// and only registered later, in AddToManagersBottomUp.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            Level1 = new ScoreLevel(ContentManagerName, false);
            Level1.Name = "Level1";
            Level2 = new ScoreLevel(ContentManagerName, false);
            Level2.Name = "Level2";
            Level3 = new ScoreLevel(ContentManagerName, false);
            Level3.Name = "Level3";
            Level4 = new ScoreLevel(ContentManagerName, false);
            Level4.Name = "Level4";
            Level5 = new ScoreLevel(ContentManagerName, false);
            Level5.Name = "Level5";
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // The order sets the indices: on a fresh list Level1 lands at index 0 and Level5 at
            // index 4.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            base.InitializeEntity(addToManagers);
        }
        /// <summary>
        /// The layer is recorded before the base registration, and CustomInitialize runs only after
        /// it.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();
            // Iterates back to front and rechecks the bound so that removals during the loop are
            // skipped safely. With five tiers, if the item at index 4 removes two entries, Count
            // becomes 3, index 3 fails the check and the loop continues at 2.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // Activity the EntityList to avoid an exception if the list is modified
                    ScoreLevels[i].Activity();
                }
            }
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // Activity the EntityList to avoid an exception if the list is modified
                    ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // Activity the EntityList to avoid an exception if the list is modified
                    ObjectToDefendList[i].Activity();
                }
            }
            CustomActivity();
        }
        /// <summary>
        /// Destroys the base first, then each child list back to front, and runs the custom hook
        /// last.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            for (int i = Waves.Count - 1; i > -1; i--)
            {
                Waves[i].Destroy();
            }
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                ScoreLevels[i].Destroy();
            }
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                ObjectToDestroyList[i].Destroy();
            }
            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                ObjectToDefendList[i].Destroy();
            }
            CustomDestroy();
        }
        /// <summary>
        /// Runs after base.PostInitialize, so these constants replace anything the base set. The
        /// camera may range 12 units in X (-6 to 6) and 10 in Y (-30 to -20). The tier values are
        /// also written in AddToManagersBottomUp, so a change to any tier must be made in both
        /// places.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            RoomName = "Jungle_S_3";
            BackgroundName = "Jungle_Base";
            CameraMinimumX = -6f;
            CameraMinimumY = -30f;
            CameraMaximumX = 6f;
            CameraMaximumY = -20f;
            TimeBeforeExitAvailable = 195f;
            CountDown = 0;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 10000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 14000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16000;
        }
        /// <summary>
        /// Moves this room to the origin with no rotation while attaching, so AttachTo(this, true)
        /// computes each tier's relative offset against an untransformed parent. The saved
        /// transform is put back at the end. A tier is attached only if it has no parent yet, so
        /// calling this again keeps existing attachments.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 10000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 14000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }
        /// <summary>
        /// Forces dependencies to update before SpriteManager stops updating this entity, so the
        /// position it is frozen at is current. Children are then converted front to back.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < Waves.Count; i++)
            {
                Waves[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ScoreLevels.Count; i++)
            {
                ScoreLevels[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ObjectToDestroyList.Count; i++)
            {
                ObjectToDestroyList[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ObjectToDefendList.Count; i++)
            {
                ObjectToDefendList[i].ConvertToManuallyUpdated();
            }
        }

        /// <summary>
        /// The lock guards unload registration, and the flag records whether an unload callback is
        /// registered.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Always records the name, but does work only on the first call since the last unload.
        /// That call marks the content as loaded, registers UnloadStaticContent unless the manager
        /// is the global one, and runs the custom hook. With the global manager no callback is
        /// added, so the loaded flag is never reset.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_S_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent register again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private static bool IsStaticContentLoaded = false;
        /// <summary>
        /// With no cases, every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        /// <summary>
        /// This hook and the other Custom methods below are empty, so calls to them have no effect.
        /// </summary>
        private void CustomInitialize()
        {
        }
        private void CustomActivity()
        {
        }
        private void CustomDestroy()
        {
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
    }
}
