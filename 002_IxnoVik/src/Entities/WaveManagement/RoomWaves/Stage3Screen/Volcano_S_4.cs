/*
 * Defines a room as a BaseRoomWaves entity with five ScoreLevel thresholds and two lists of
 * DestructibleObjectPointer entries. InitializeEntity creates the children unregistered, then
 * calls the base class. PostInitialize sets the room name, background, camera bounds, exit timer
 * and level values. AddToManagersBottomUp adds the levels to the room's layer and attaches them
 * while the room's transform is zeroed. Activity, Destroy and ConvertToManuallyUpdated run the
 * base class and then forward to the child lists. Static loading is guarded by class-level flags
 * that an unload callback resets.
 */
using System;



using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math;

using Microsoft.Xna.Framework;
using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;

using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen;

using IxnoVik.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_S_4 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable

	{
        #region Fields

        /// <summary>
        /// Assigned in InitializeEntity and dereferenced without checks in PostInitialize and
        /// AddToManagersBottomUp, so InitializeEntity has to run before either of them.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        #endregion
        /// <summary>
        /// Initialization logic which is execute only one time for this Entity (unless the Entity is pooled).
        /// This method is called when the Entity is added to managers. Entities which are instantiated but not
        /// added to managers will not have this method called.
        /// </summary>
		private void CustomInitialize()
		{


		}

		/// <summary>
		/// Runs at the very end of Activity and is empty.
		/// </summary>
		private void CustomActivity()
		{
        
		}

		private void CustomDestroy()
		{


		}

        /// <summary>
        /// Runs once per load cycle: on the first LoadStaticContent, and again only after
        /// UnloadStaticContent has reset the flag.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

		/// <summary>
		/// Reads and writes BaseRoomWaves' static name, which Volcano_S_3 also writes, so the last
		/// room constructed decides the value for both.
		/// </summary>
		public static string ContentManagerName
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

        public Volcano_S_4(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        public Volcano_S_4(string contentManagerName, bool addToManagers)
			: base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

        protected override void InitializeEntity(bool addToManagers)
        {
            // The unload callback is registered before any level or list exists.
            LoadStaticContent(ContentManagerName);

            // Waves is created empty and nothing in this class adds to it. Destroy and
            // ConvertToManuallyUpdated still loop over it.
            mWaves = new PositionedObjectList<Wave>();
            mScoreLevels = new PositionedObjectList<ScoreLevel>();
            // Passing false keeps each level out of the managers until AddToManagersBottomUp adds
            // it on the room's layer.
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
            
            mObjectToDestroyList = new PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();

            // Insertion order makes Level1 index 0 and Level5 index 4, which is the reverse of the
            // order Activity steps them in.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);



			// The base call runs last, after every member the overrides depend on has been
			// assigned.
			base.InitializeEntity(addToManagers);

		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
			// The container's layer is saved before base registration, and CustomInitialize runs
			// only once base.AddToManagers has returned.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		public override void Activity()
		{
            // The base class steps first, then the three child lists in a fixed order, then
            // CustomActivity. Waves is not included.
            base.Activity();
            // Counting down from Count - 1 keeps unvisited indices stable if an entry removes
            // itself during its own Activity.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // Make sure this is still alive since activity
                    // calls could destroy it
                    if (ScoreLevels.Count > i)
                    {
                        ScoreLevels[i].Activity();
                    }
                }
            }
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // Make sure this is still alive since activity
                    // calls could destroy it
                    if (ObjectToDestroyList.Count > i)
                    {
                        ObjectToDestroyList[i].Activity();
                    }
                }
            }
            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // Make sure this is still alive since activity
                    // calls could destroy it
                    if (ObjectToDefendList.Count > i)
                    {
                        ObjectToDefendList[i].Activity();
                    }
                }
            }

            CustomActivity();
		}
		
		public override void Destroy()
		{
            // The children are destroyed after base.Destroy, each list from its last entry to its
            // first.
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

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Assigned after base.PostInitialize, so these values win over the base defaults. The
            // camera range is 40 units wide (-20 to 20) and 30 units tall (-40 to -10).
            this.RoomName = "Volcano_S_4";
            this.BackgroundName = "Volcano_Rectangle";
            this.CameraMinimumX = -20F;
            this.CameraMinimumY = -40F;
            this.CameraMaximumX = 20F;
            this.CameraMaximumY = -10F;
            this.TimeBeforeExitAvailable = 160F;
            this.CountDown = 0F;
            this.UnlockedItem = "";
            this.HasLight = false;
            // The thresholds rise 0, 10000, 12500, 14000, 16500 while the rewards fall 50, 20, 15,
            // 10, 5. The same pairs appear again in AddToManagersBottomUp and must stay identical
            // there.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 12500;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 14000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16500;
    
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Zeroing the room's position and rotation while AttachTo(this, true) runs makes each
            // level's relative offset equal to the level's own coordinates, rather than to its
            // distance from wherever the room sits.
            float oldX = RotationX;
            float oldY = RotationY;
            float oldZ = RotationZ;
            float oldXVal = X;
            float oldYVal = Y; 
            float oldZVal = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            // Each level is registered on the room's layer before its parent is checked.
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // The check skips AttachTo for a level that already has a parent, so an existing
            // attachment is kept.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 12500;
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
            Level5.ScoreValue = 16500;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // The saved transform goes back on the room after the levels are attached, and the
            // levels follow it as children.
            X = oldXVal;
            Y = oldYVal;
            Z = oldZVal;
            RotationX = oldX;
            RotationY = oldY;
            RotationZ = oldZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Transforms are refreshed before this object stops updating automatically. The child
            // lists are then converted in forward order.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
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
            // Every call stores the name, but registration and CustomLoadStaticContent happen only
            // while IsStaticContentLoaded is false.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no callback, and mHasRegisteredUnload
                    // prevents a second registration under the same key.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_S_4StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool reduceMemoryUsageOfQuadTrees = false;
                if (reduceMemoryUsageOfQuadTrees && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_S_4StaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // This is the callback registered above. Resetting both flags makes the next
            // LoadStaticContent behave like a first load.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        /// <summary>
        /// With an empty switch, every memberName falls through to null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        /// <summary>
        /// Per-class statics, so Volcano_S_4's loaded state is independent of Volcano_S_3's.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
	}
}
