/*
 * Defines a jungle room on BaseRoomWaves with five ScoreLevel thresholds that each carry a money
 * reward. It also has one destructible object, Generator, in the list of objects to destroy.
 * InitializeEntity loads static content, creates the lists, builds Level1 to Level5 and Generator
 * without adding them to managers, registers them in ScoreLevels and ObjectToDestroyList, and then
 * calls the base initialization. AddToManagersBottomUp adds each of them to the layer, repeats the
 * score and reward values set in PostInitialize, and attaches them to the room. Activity, Destroy
 * and ConvertToManuallyUpdated then reach the levels and Generator through those lists rather than
 * the fields.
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
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    public class Jungle_A_1 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// These are held both in the fields and in ScoreLevels. The fields are used for setup, and
        /// the list for per-frame and teardown work.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        /// <summary>
        /// Held in ObjectToDestroyList, so Activity, Destroy and ConvertToManuallyUpdated reach it
        /// through that list.
        /// </summary>
        DestructibleObjectPointer Generator;

        /// <summary>
        /// Per-class static load state, shared by every Jungle_A_1 instance.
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
                // Forwards to BaseRoomWaves' static name, so every room that forwards to it sees
                // the last value set.
                return IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName;
            }
            set
            {
                IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName = value;
            }
        }
        public Jungle_A_1(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        public Jungle_A_1(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // Everything here is built before base.InitializeEntity, because PostInitialize and
            // AddToManagersBottomUp dereference the level fields, Generator and the lists.
            this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Passing false keeps each level out of the managers until AddToManagersBottomUp adds
            // it to the room's layer.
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
            this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // Created with addToManagers false, like the levels. It joins the layer in
            // AddToManagersBottomUp.
            this.Generator = new DestructibleObjectPointer(ContentManagerName, false);
            this.Generator.Name = "Generator";
            // Nothing is added to ObjectToDefendList in this room.
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            this.ScoreLevels.Add(Level1);
            this.ScoreLevels.Add(Level2);
            this.ScoreLevels.Add(Level3);
            this.ScoreLevels.Add(Level4);
            this.ScoreLevels.Add(Level5);
            // Generator is the only entry added to ObjectToDestroyList here.
            this.ObjectToDestroyList.Add(Generator);
            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            // CustomInitialize follows base.AddToManagers, so the room is already in the managers
            // when it runs.
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();
            // Walks backward and rechecks the index. If an item's Activity shrinks the list,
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
            this.RoomName = "Jungle_A_1";
            // The room name and background differ: the room is Jungle_A_1 but shows the Jungle_H
            // background.
            this.BackgroundName = "Jungle_H";
            // Camera bounds run from -3.5 to 14 in X and from -35 to -23.5 in Y, a box 17.5 wide
            // and 11.5 high.
            this.CameraMinimumX = -3.5F;
            this.CameraMinimumY = -35F;
            this.CameraMaximumX = 14F;
            this.CameraMaximumY = -23.5F;
            // Exit becomes available at 100 and CountDown starts at 120. No item is unlocked and
            // the room has no light.
            this.TimeBeforeExitAvailable = 100F;
            this.CountDown = 120F;
            this.UnlockedItem = "";
            this.HasLight = false;
            // Rewards fall as thresholds rise. Level1 at score 0 gives 50, Level2 at 4000 gives
            // 20, then 15 at 5500, 10 at 7000, and 5 at Level5's 8000. The same pairs are set
            // again in AddToManagersBottomUp, so the two places must change together.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 4000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 5500;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 7000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 8000;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            #region Set Variables
            // The room sits at the origin with no rotation while its children attach.
            // AttachTo(this, true) then stores each child's current absolute position as its
            // relative offset, and the saved placement is restored afterwards.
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
            // Each level is added to the layer, has its reward and threshold set again, and is
            // attached only if it has no parent yet.
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 4000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 5500;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 7000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 8000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Generator is attached the same way, but no values are set on it here.
            Generator.AddToManagers(layerToAddTo);
            if (Generator.Parent == null)
            {
                Generator.AttachTo(this, true);
            }
            #region Reassign Old Position Values
            // Restoring the room's position and rotation carries the attached levels and Generator
            // along with it.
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
            this.ForceUpdateDependenciesDeep();
            // Runs after ForceUpdateDependenciesDeep, so the room's positions are current when
            // automatic updating stops.
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Each child is converted after the room, in forward order, since nothing is removed
            // here.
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
                    // The global content manager is skipped. Any other manager gets
                    // UnloadStaticContent once under Jungle_A_1StaticUnload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_A_1StaticUnload", UnloadStaticContent);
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
            // Returns null for every member name.
            return null;
        }
    }
}
