/*
 * Sets up the stage two bonus room as a BaseRoomWaves subclass that creates no child objects of
 * its own. InitializeEntity loads static content and creates empty wave, score, destroy and defend
 * lists before handing control to the base. PostInitialize then writes the room's name,
 * background, camera bounds and timers. Activity, Destroy and ConvertToManuallyUpdated walk
 * whatever those lists hold, and the static load and unload flags follow the same first-load-only
 * pattern as the other room types, under this class's own unload key.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    /// <summary>
    /// Implements IDestroyable through the Destroy override, which tears down the base and then
    /// each child list.
    /// </summary>
    public class Stage2ScreenBonus : IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Guards the unload registration in LoadStaticContent; the loaded-flag test runs outside
        /// this lock.
        /// </summary>
        private static object mLockObject = new object();
        /// <summary>
        /// Records that UnloadStaticContent is registered with a non-global content manager, so
        /// later loads skip registering it again.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Shared by all instances of this room type, so static loading runs again only after an
        /// unload clears it.
        /// </summary>
        private static bool IsStaticContentLoaded = false;
        // Generated Fields
        #region Generated Fields
        #endregion
        // End Generated Fields
        
        // Generated Properties
        #region Generated Properties
        public static new string ContentManagerName
        {
            // Forwards to the BaseRoomWaves static, so setting it here also changes the value
            // every other forwarding room type reads.
            get
            {
                return IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName;
            }
            set
            {
                IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName = value;
            }
        }

        #endregion
        // End Generated Properties

        public Stage2ScreenBonus(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }

        /// <summary>
        /// The one-argument constructor chains here with addToManagers true; this body then writes
        /// the shared static name after the base constructor returns.
        /// </summary>
        public Stage2ScreenBonus(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        
        // Generated methods
        #region Generated Methods
        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before any list is created.
            LoadStaticContent(ContentManagerName);
            this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            // mScoreLevels starts empty because this room defines no score levels.
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // Control passes to the base only after all four lists exist.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
			// The layer is stored before base.AddToManagers, and CustomInitialize runs only once
			// that call has returned.
			LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
			CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();
            
            // Each list is walked from the end with a Count recheck, so an Activity call that
            // removes entries cannot push the index past the end.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    // This is necessary because the Activity call may
                    // destroy any number of entities.  
                    this.ScoreLevels[i].Activity();
                }
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // This is necessary because the Activity call may
                    // destroy any number of entities.  
                    this.ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    // This is necessary because the Activity call may
                    // destroy any number of entities.  
                    this.ObjectToDefendList[i].Activity();
                }
            }
            CustomActivity();
        }

		public override void Destroy()
		{
            // The base is torn down before the child lists, which are then destroyed from the end.
            base.Destroy();
            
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
            // RoomName and BackgroundName are written after base.PostInitialize, so these are the
            // values left in place.
            this.RoomName = "BonusRoom";
            this.BackgroundName = "Bonus_Room_2";
            // The camera bounds span 22 units on X, from -20 to 2, and 36 units on Y, from -55 to
            // -19.
            this.CameraMinimumX = -20F;
            this.CameraMinimumY = -55F;
            this.CameraMaximumX = 2F;
            this.CameraMaximumY = -19F;
            // TimeBeforeExitAvailable is 190 against a CountDown of 180, a gap of 10.
            this.TimeBeforeExitAvailable = 190F;
            this.CountDown = 180F;
            this.UnlockedItem = "";
            this.HasLight = false;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // With no children to attach between the save and the restore, position and rotation
            // end exactly as they were before this method ran.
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
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Absolute positions are refreshed through the attachment tree before the engine stops
            // updating this object.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			// Each child list is converted front to back after the room itself.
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
        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is set before the lock, so only the first call after start-up or after an
            // unload registers the unload and runs CustomLoadStaticContent.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
					// The global content manager gets no callback; any other manager gets
					// UnloadStaticContent registered once under Stage2ScreenBonusStaticUnload.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage2ScreenBonusStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		public static new void UnloadStaticContent()
		{
            // Clearing both flags makes the next load register the unload again.
            IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
        private object GetMember(string memberName)
        {
            // With no cases, every name falls through to null.
            switch(memberName)
            {
            }
            return null;
        }
        #endregion
        // End Generated Methods

        private void CustomInitialize()
        {
        }
        
        /// <summary>
        /// Empty hook, run last in each Activity.
        /// </summary>
        private void CustomActivity()
        {
        }
        
        /// <summary>
        /// Empty hook, run after every child list has been destroyed.
        /// </summary>
        private void CustomDestroy()
        {
        }

        /// <summary>
        /// Empty hook, reached only on a first load or the first load after an unload.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
    }
}
