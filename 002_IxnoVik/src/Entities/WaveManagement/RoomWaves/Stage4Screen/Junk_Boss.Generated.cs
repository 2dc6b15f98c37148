/*
 * Sets up the Junk_Boss room as a BaseRoomWaves with five ScoreLevel children and empty destroy
 * and defend lists, and gives it fixed camera bounds, an unlock item and money and score values
 * for each level. InitializeEntity builds the children and fills the lists, then hands over to the
 * base. AddToManagersBottomUp later adds each child to the given layer and attaches it to the
 * room. Activity, Destroy and ConvertToManuallyUpdated call the base first and then work through
 * the child lists. Static load state is held in flags shared by every instance, and an unload
 * callback registered with the content manager resets it. Hooks from the partial class run at the
 * end of each of these stages.
 */
#region Using Statements
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using System;
using Color = Microsoft.Xna.Framework.Color;
#endregion

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	public partial class Junk_Boss : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        #region Fields
        /// <summary>
        /// One ScoreLevel per tier. Each is created in InitializeEntity and listed in ScoreLevels,
        /// and gets its money and score values both in PostInitialize and in AddToManagersBottomUp.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
		/// <summary>
		/// Guards the unload registration in LoadStaticContent. Being static, it is one lock for
		/// every Junk_Boss instance.
		/// </summary>
		private static object mLockObject = new object();
		/// <summary>
		/// Keeps UnloadStaticContent from being registered with the content manager more than once,
		/// until that callback runs and clears this flag.
		/// </summary>
		private static bool mHasRegisteredUnload = false;

		// this is kept so that if the content is manually reloaded via a call to LoadStaticContent, there is no need to do the if check again.
		private static bool IsStaticContentLoaded = false;

        #endregion
        #region Constructor

        /// <summary>
        /// Defaults addToManagers to true and passes both values to the two-argument constructor.
        /// </summary>
        public Junk_Boss(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }


		public Junk_Boss(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
		{
            // Writes through the static property, which stores the name on BaseRoomWaves, so every
            // room type sees it.
            ContentManagerName = contentManagerName;
		}

        protected override void InitializeEntity(bool addToManagers)
        {
        
        
            // Reads the shared static name, so static content is loaded before any child is built.
            // After the first load, this call only refreshes the name.
            LoadStaticContent(ContentManagerName);
            mWaves = new PositionedObjectList<Wave>();
            mScoreLevels = new PositionedObjectList<ScoreLevel>();
            // Children are built with addToManagers false. They join the managers later, in
            // AddToManagersBottomUp, on this room's layer.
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
            
			// Adding the levels to ScoreLevels is what lets the loops in Activity, Destroy and
			// ConvertToManuallyUpdated reach them. Their list order is Level1 to Level5.
			this.ScoreLevels.Add(Level1);
			this.ScoreLevels.Add(Level2);
			this.ScoreLevels.Add(Level3);
			this.ScoreLevels.Add(Level4);
			this.ScoreLevels.Add(Level5);
            
            // The base runs only after every list and child exists.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            // The layer is recorded before the base call. CustomInitialize runs only after the
            // base has added the room to the managers.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }


        public override void Activity()
        {
            base.Activity();
            
            // Iterates backward and rechecks Count because an Activity call may remove entries. If
            // two entries go at once, i can pass the new end, and the check skips that index.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    ScoreLevels[i].Activity();
                }
            }
            // Same guarded backward pass. This room adds nothing to ObjectToDestroyList or
            // ObjectToDefendList, so these loops do no work unless entries are added elsewhere.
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

            // Custom logic runs after the base and all listed children have been updated.
            CustomActivity();
        }

		/// <summary>
		/// The base is destroyed first, then each child list from its last index down. That way a
		/// Destroy that removes its own entry leaves the lower indices unchanged. CustomDestroy
		/// runs last.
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
            // Room settings are assigned after the base PostInitialize, so they override any value
            // the base gives them.
            RoomName = "Junk_Boss";
            BackgroundName = "Junk_Boss";
            // Camera bounds span X from -2 to 2 (4 units) and Y from -32 to -16 (16 units).
            CameraMinimumX = -2f;
            CameraMinimumY = -32f;
            CameraMaximumX = 2f;
            CameraMaximumY = -16f;
            TimeBeforeExitAvailable = 1000000f;
            CountDown = 0f;
            UnlockedItem = "Equipment_Slow_Shot";
            HasLight = false;
            // MoneyReward falls from 50 to 5, while ScoreValue rises by 2000 per level, from 8000
            // at Level2 to 14000 at Level5. AddToManagersBottomUp repeats these values, so any
            // change must be made in both places.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 10000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 12000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 14000;
		}

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // The room's pose is saved and zeroed so that AttachTo with changeRelative true turns
            // each child's current position directly into its offset. For example, a child at X 3
            // under a room at X 10 gets relative X 3 rather than -7, and sits at 13 once the pose
            // is restored.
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
            // Attaches only when the child has no parent, so a child already attached elsewhere
            // keeps that parent.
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
            Level4.ScoreValue = 12000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }

            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 14000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }


            // Restoring the pose makes the attached children follow the room's real position and
            // rotation.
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
        // Absolute positions of the room and its attachments are brought up to date before the
        // SpriteManager stops updating the room, so the frozen values are current. The child lists
        // are then converted in turn.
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
            // The name is refreshed on every call, but the rest runs only while the loaded flag is
            // clear.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock, so only the registration step runs under the
                // lock.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload callback from here. For any other
                    // manager, unloading it calls UnloadStaticContent under the key
                    // Junk_BossStaticUnload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_BossStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent run the full load and register
            // the callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            // No case is listed, so every name returns null.
            switch(memberName)
            {
            }
            return null;
        }
		#endregion

	}
}
