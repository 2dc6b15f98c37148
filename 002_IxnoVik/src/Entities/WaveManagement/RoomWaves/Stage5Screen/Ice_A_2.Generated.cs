/*
 * Sets up the Ice_A_2 room as a BaseRoomWaves with five ScoreLevel children, three
 * DestructibleObjectPointer generators in ObjectToDestroyList and an empty defend list, and gives
 * it camera bounds, timers and money and score values for each level. InitializeEntity creates
 * every child without adding it to managers, fills the lists, then calls the base.
 * AddToManagersBottomUp then adds each child to the given layer and attaches it to the room while
 * the room's pose is zeroed. Activity, Destroy and ConvertToManuallyUpdated call the base first
 * and then walk the lists. Static load flags are shared by all instances and reset by an unload
 * callback registered with the content manager.
 */
#region Using Statements
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using System;
using Color = Microsoft.Xna.Framework.Color;
#endregion

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public partial class Ice_A_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        #region Fields
        /// <summary>
        /// One ScoreLevel per tier. Their money and score values are set in both PostInitialize and
        /// AddToManagersBottomUp and must match.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Generators go into ObjectToDestroyList. Unlike the levels, they get only a name, a layer
        /// and a parent here, with no property values.
        /// </summary>
        private DestructibleObjectPointer Generator1;
        private DestructibleObjectPointer Generator2;
        private DestructibleObjectPointer Generator3;
		/// <summary>
		/// One lock shared by every Ice_A_2 instance. It guards only the unload registration.
		/// </summary>
		private static object mLockObject = new object();
		/// <summary>
		/// Keeps the unload callback from being registered more than once, until
		/// UnloadStaticContent clears this flag.
		/// </summary>
		private static bool mHasRegisteredUnload = false;

		// this is kept so that if the content is manually reloaded via a call to LoadStaticContent, there is no need to do the if check again.
		private static bool IsStaticContentLoaded = false;

        #endregion
        #region Constructor

        /// <summary>
        /// Defaults addToManagers to true.
        /// </summary>
        public Ice_A_2(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }


		public Ice_A_2(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
		{
            // Stores the name on BaseRoomWaves through the static property, where every room type
            // reads it.
            ContentManagerName = contentManagerName;
		}

        protected override void InitializeEntity(bool addToManagers)
        {
        
        
            // Static content is loaded from the shared name before any child is created. Repeat
            // calls only refresh the name.
            LoadStaticContent(ContentManagerName);
            mWaves = new PositionedObjectList<Wave>();
            mScoreLevels = new PositionedObjectList<ScoreLevel>();
            // Created with addToManagers false. Each child is added to the room's layer later, in
            // AddToManagersBottomUp.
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
            // The three generators are built like the levels and differ only in name.
            Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator1.Name = "Generator1";
            Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator2.Name = "Generator2";
            Generator3 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator3.Name = "Generator3";
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();
            
			// List membership is what makes the Activity, Destroy and ConvertToManuallyUpdated
			// loops reach each child. Levels come first, in order Level1 to Level5.
			this.ScoreLevels.Add(Level1);
			this.ScoreLevels.Add(Level2);
			this.ScoreLevels.Add(Level3);
			this.ScoreLevels.Add(Level4);
			this.ScoreLevels.Add(Level5);
			// All three generators are added to ObjectToDestroyList, so it holds three entries,
			// while ObjectToDefendList stays empty.
			this.ObjectToDestroyList.Add(Generator1);
			this.ObjectToDestroyList.Add(Generator2);
			this.ObjectToDestroyList.Add(Generator3);
            
            // The base runs only once every child and list exists.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            // The layer is recorded before the base call. CustomInitialize runs only once the base
            // has added the room.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }


        public override void Activity()
        {
            base.Activity();
            
            // Backward with a Count recheck: if an Activity call removes entries, a stale index
            // past the new end is skipped rather than read.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    ScoreLevels[i].Activity();
                }
            }
            // Steps the three generators the same way, starting with Generator3.
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    ObjectToDefendList[i].Activity();
                }
            }

            // Custom logic sees the base and every listed child already updated.
            CustomActivity();
        }

		/// <summary>
		/// The base is destroyed first. Each list is then walked from its end, so an entry that
		/// removes itself leaves the remaining indices valid. CustomDestroy runs last.
		/// </summary>
		public override void Destroy()
		{
            base.Destroy();
            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                Waves[i].Destroy();
            }
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                ScoreLevels[i].Destroy();
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                ObjectToDestroyList[i].Destroy();
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                ObjectToDefendList[i].Destroy();
            }


            CustomDestroy();

		}


		public override void PostInitialize()
		{
            base.PostInitialize();
            // Assigned after the base PostInitialize so these values override any the base gives.
            // BackgroundName is set separately and does not equal RoomName here.
            RoomName = "Ice_A_2";
            BackgroundName = "Ice_Dual";
            // Camera bounds span X from -14 to 14 (28 units) and Y from -50 to -20 (30 units).
            CameraMinimumX = -14f;
            CameraMinimumY = -50f;
            CameraMaximumX = 14f;
            CameraMaximumY = -20f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 145f;
            UnlockedItem = "";
            HasLight = false;
            // MoneyReward falls from 50 to 5. ScoreValue steps 0, 9000, 13500 (+4500), 16000
            // (+2500), 18500 (+2500). AddToManagersBottomUp sets the same values again, so edit
            // both.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 9000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 13500;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 18500;
		}

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // The pose is saved and zeroed so AttachTo with changeRelative true keeps each child's
            // current position as its offset. For example, a generator at Y -30 under a room at Y
            // 5 gets relative Y -30, not -35, and ends at -25 after the restore.
            float oldRotationX = this.RotationX;
            float oldRotationY = this.RotationY;
            float oldRotationZ = this.RotationZ;
            float oldX = this.X;
            float oldY = this.Y;
            float oldZ = this.Z;

            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;


            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // Attaches only a child with no parent, so one already attached elsewhere keeps its
            // parent.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }

            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 9000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }

            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 13500;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }

            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }

            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 18500;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }

            // Generators are added to the same layer and attached under the same zeroed pose as
            // the levels.
            Generator1.AddToManagers(layerToAddTo);
            if (Generator1.Parent == null)
            {
                Generator1.AttachTo(this, true);
            }

            Generator2.AddToManagers(layerToAddTo);
            if (Generator2.Parent == null)
            {
                Generator2.AttachTo(this, true);
            }

            Generator3.AddToManagers(layerToAddTo);
            if (Generator3.Parent == null)
            {
                Generator3.AttachTo(this, true);
            }


            // Restoring the pose puts the room and its new children back at the room's real
            // position and rotation.
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
        }
        public override void ConvertToManuallyUpdated()
        {
        base.ConvertToManuallyUpdated();
        // Absolute positions are refreshed deeply before the SpriteManager stops updating the
        // room, so values frozen from here on are current. The child lists are then converted in
        // order.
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
        public static void LoadStaticContent(string contentManagerName)
        {
            // The name is refreshed every call. The load and registration steps run only until the
            // flag is set.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock, so the lock covers only registration.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered for the global content manager. For any other
                    // manager, unloading it calls UnloadStaticContent under the key
                    // Ice_A_2StaticUnload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_A_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags makes the next LoadStaticContent load and register again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            // No case is listed, so any name returns null.
            switch(memberName)
            {
            }
            return null;
        }
		#endregion

	}
}
