/*
 * Defines one arcade-mode room on BaseRoomWaves, with five ScoreLevel thresholds, camera bounds,
 * background, and exit timing. InitializeEntity loads static content and creates the wave,
 * score-level and object lists. It then creates Level1 to Level5 without adding them to managers,
 * puts them in ScoreLevels, and calls the base initialization. AddToManagersBottomUp later adds
 * each level to the layer, sets its ScoreValue and attaches it to the room. Activity, Destroy and
 * ConvertToManuallyUpdated reach the levels through the lists. The score values appear in both
 * PostInitialize and AddToManagersBottomUp, so a changed threshold must be changed in both.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using FlatRedBall.Graphics;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode
{
    public class Stage4Room : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// The five thresholds are also held in ScoreLevels, which is what Activity, Destroy and
        /// ConvertToManuallyUpdated iterate. The fields are used only during setup.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;

        /// <summary>
        /// Per-class static load state, separate from the flags of other rooms.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
    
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

        public static string ContentManagerName
        {
            get
            {
                // Forwards to BaseRoomWaves' static name, shared with every other room that
                // forwards to it.
                return IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName;
            }
            set
            {
                IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName = value;
            }
        }
        public Stage4Room(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        public Stage4Room(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // The lists and levels are built before base.InitializeEntity. PostInitialize and
            // AddToManagersBottomUp dereference Level1 to Level5 and these lists, so they must
            // already exist when either runs.
            this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Passing false keeps each level out of the managers for now. AddToManagersBottomUp
            // adds it to the room's layer later.
            this.Level1 = new ScoreLevel(ContentManagerName, false);
            this.Level1.Name = "Level1";
            this.Level2 = new ScoreLevel(ContentManagerName, false);
            this.Level2.Name = "Level2";
            this.Level3 = new ScoreLevel(ContentManagerName, false);
            this.Level3.Name = "Level3";
            this.Level4 = new ScoreLevel(ContentManagerName, false);
            this.Level4.Name = "Level4";
            this.Level5 = new ScoreLevel(ContentManagerName, false);
            this.Level5.Name = "Level5";
            // Nothing is added to either object list in this room.
            this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            this.ScoreLevels.Add(Level1);
            this.ScoreLevels.Add(Level2);
            this.ScoreLevels.Add(Level3);
            this.ScoreLevels.Add(Level4);
            this.ScoreLevels.Add(Level5);
            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs after the base has added the room to the managers.
            CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();
            // Walks backward and rechecks the index. If an item's Activity removes entries,
            // indexes past the new end are skipped instead of throwing.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    this.ScoreLevels[i].Activity();
                }
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    this.ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    this.ObjectToDefendList[i].Activity();
                }
            }
            CustomActivity();
        }
        public override void Destroy()
        {
            base.Destroy();
            // Backward order keeps the remaining indexes valid if destroying an item removes it
            // from its list.
            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                this.Waves[i].Destroy();
            }
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                this.ScoreLevels[i].Destroy();
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                this.ObjectToDestroyList[i].Destroy();
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                this.ObjectToDefendList[i].Destroy();
            }
            CustomDestroy();
        }
        public override void PostInitialize()
        {
            base.PostInitialize();
            // Both names are Stage4Room. The camera is confined to X from -12 to 12 and Y from -37
            // to -15, a box 24 wide and 22 high.
            this.RoomName = "Stage4Room";
            this.BackgroundName = "Stage4Room";
            this.CameraMinimumX = -12F;
            this.CameraMinimumY = -37F;
            this.CameraMaximumX = 12F;
            this.CameraMaximumY = -15F;
            // Exit becomes available at 300 with CountDown at 0. No item is unlocked and the room
            // has a light.
            this.TimeBeforeExitAvailable = 300F;
            this.CountDown = 0F;
            this.UnlockedItem = "";
            this.HasLight = true;
            // The thresholds ascend from Level1 to Level5: 9750, 26000, 42250, 55250, 65000. The
            // same numbers are written again in AddToManagersBottomUp.
            Level1.ScoreValue = 9750;
            Level2.ScoreValue = 26000;
            Level3.ScoreValue = 42250;
            Level4.ScoreValue = 55250;
            Level5.ScoreValue = 65000;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            #region Set Variables
            // The room is moved to the origin with no rotation while the levels are attached.
            // AttachTo(this, true) then computes each level's relative position against an
            // untransformed parent, so that relative position equals the level's current absolute
            // position.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            {
                this.X = 0;
                this.Y = 0;
                this.Z = 0;
                this.RotationX = 0;
                this.RotationY = 0;
                this.RotationZ = 0;
            }
            #endregion
            // Each level is added to the layer and given its ScoreValue again. It is attached only
            // if it has no parent yet, so a level already attached elsewhere keeps that parent.
            Level1.AddToManagers(layerToAddTo);
            Level1.ScoreValue = 9750;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.ScoreValue = 26000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.ScoreValue = 42250;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.ScoreValue = 55250;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.ScoreValue = 65000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            #region Reassign Old Position Values
            // Restoring the room's placement after attaching carries the attached levels along,
            // keeping their offsets.
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
            #endregion
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are updated before the room switches to manual updating, so its last
            // computed positions are current.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Children are converted after the room itself, in forward order, since nothing is
            // removed here.
            for (int i = 0; i < this.Waves.Count; i++)
            {
                this.Waves[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ScoreLevels.Count; i++)
            {
                this.ScoreLevels[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
            {
                this.ObjectToDestroyList[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDefendList.Count; i++)
            {
                this.ObjectToDefendList[i].ConvertToManuallyUpdated();
            }
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call does the load. Later calls just update ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered for the global content manager. Any other gets
                    // UnloadStaticContent once under Stage4RoomStaticUnload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage4RoomStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Resets both flags so the next LoadStaticContent loads and registers again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            // Returns null for every name.
            return null;
        }
    }
}
