/*
 * Defines the jungle boss room as a BaseRoomWaves subclass that owns five ScoreLevel children plus
 * wave, score, destroy and defend lists. InitializeEntity loads static content, builds those lists
 * and the five levels without registering them, and adds the levels to ScoreLevels before handing
 * off to the base. AddToManagersBottomUp later registers each level on the given layer and
 * attaches it to this room. PostInitialize writes the room settings and each level's reward and
 * score. Activity, Destroy and ConvertToManuallyUpdated walk the child lists, while two static
 * flags limit static loading and unload registration to the first load after start-up or after an
 * unload.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    /// <summary>
    /// Implements IDestroyable through the Destroy override below, which tears down the base and
    /// then every child list.
    /// </summary>
    public class Jungle_Boss : IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Serialises the unload-registration check in LoadStaticContent; the IsStaticContentLoaded
        /// test itself happens before the lock is taken.
        /// </summary>
        private static object mLockObject = new object();
        /// <summary>
        /// Set once UnloadStaticContent has been registered with a non-global content manager, so
        /// later loads skip registering it again; UnloadStaticContent clears it.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Shared by every Jungle_Boss instance, so CustomLoadStaticContent runs only on the first
        /// load after start-up or after an unload resets the flag.
        /// </summary>
        private static bool IsStaticContentLoaded = false;
        // Generated Fields
        #region Generated Fields
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        #endregion
        // End Generated Fields
        
        private void CustomInitialize()
        {
        }
        
        /// <summary>
        /// Empty hook, called at the end of every Activity after all child lists have been ticked.
        /// </summary>
        private void CustomActivity()
        {
        }
        
        /// <summary>
        /// Empty hook, called last in Destroy after the base and every child list have been torn
        /// down.
        /// </summary>
        private void CustomDestroy()
        {
        }

        /// <summary>
        /// Empty hook, reached only when LoadStaticContent finds static content not yet loaded.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        // Generated Properties
        #region Generated Properties
        public static new string ContentManagerName
        {
            // Reads the static field on BaseRoomWaves, so every room type that forwards the same
            // way shares one value, and setting it from any of them changes it for all.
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

        public Jungle_Boss(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }

        /// <summary>
        /// The one-argument constructor chains here with addToManagers set to true.
        /// </summary>
        public Jungle_Boss(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            // Runs after the base constructor returns and overwrites the shared static name with
            // this instance's content manager name.
            ContentManagerName = contentManagerName;
        }
        
        // Generated methods
        #region Generated Methods
        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before any child exists, and the shared ContentManagerName
            // read here is also what every ScoreLevel below is built with.
            LoadStaticContent(ContentManagerName);
            this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Each level is built with addToManagers false, so none is registered with the engine
            // until AddToManagersBottomUp calls AddToManagers on it.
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
            this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // The five levels go into ScoreLevels in order, Level1 first, before
            // base.InitializeEntity runs, so the list is already filled when the base continues.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
			// The layer is stored before base.AddToManagers runs, and CustomInitialize runs only
			// after the base call has returned.
			LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
			CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();
            
            // Walks from the end and rechecks Count at each step because a level's Activity may
            // remove entries; with five levels, if two are removed while i is 4, Count falls to 3
            // and index 3 is skipped instead of being read out of range.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    // This is necessary because the Activity call may
                    // destroy any number of entities.  
                    this.ScoreLevels[i].Activity();
                }
            }
            // Same reverse walk with a Count recheck, applied to the objects to destroy.
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // This is necessary because the Activity call may
                    // destroy any number of entities.  
                    this.ObjectToDestroyList[i].Activity();
                }
            }
            // Same guarded reverse walk for the objects to defend, the last list ticked before
            // CustomActivity.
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
            // The base is destroyed first; each child list is then emptied from the end, with no
            // Count recheck, unlike Activity.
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
            // These assignments run after base.PostInitialize, so they are the values left in
            // place when this method returns.
            this.RoomName = "Jungle_Boss";
            this.BackgroundName = "Jungle_Boss_Room";
            // The camera bounds span 20 units on each axis: X from -10 to 10 and Y from -35 to
            // -15.
            this.CameraMinimumX = -10F;
            this.CameraMinimumY = -35F;
            this.CameraMaximumX = 10F;
            this.CameraMaximumY = -15F;
            this.TimeBeforeExitAvailable = 50000F;
            this.CountDown = 0F;
            this.UnlockedItem = "Equipment_Multi_Shoot";
            this.HasLight = false;
            // Rewards fall as score thresholds rise: Level1 at 0 pays 50, Level2 to Level4 at
            // 4000, 6000 and 8000 pay 20, 15 and 10, and Level5 at 10000 pays 5.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 4000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 6000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 8000;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 10000;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Position and rotation are saved and zeroed so that AttachTo(this, true) measures
            // each level against an unrotated parent at the origin; a level at absolute X 3 then
            // gets relative X 3.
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
            // Each level is registered on the same layer and given the reward and score that
            // PostInitialize also sets; it is attached only if it has no parent yet, so a level
            // already attached elsewhere keeps that parent.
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
            Level3.ScoreValue = 6000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 8000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 10000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Restoring the saved values moves the room back, and attached levels follow it
            // through their relative offsets.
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
            // Brings absolute positions up to date through the whole attachment tree before the
            // engine stops updating this object, so the values it freezes are current.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			// Children are converted front to back, only after this room itself has been
			// converted.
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
            // The flag is set before the lock is taken; only the first call after start-up or
            // after UnloadStaticContent registers the unload and runs CustomLoadStaticContent, and
            // later calls only update ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
					// The global content manager gets no unload callback; any other manager gets
					// UnloadStaticContent under the key Jungle_BossStaticUnload, registered once
					// until an unload resets the flag.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_BossStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		public static new void UnloadStaticContent()
		{
            // Clearing both flags sends the next LoadStaticContent down the full path again,
            // including a fresh unload registration.
            IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
        private object GetMember(string memberName)
        {
            // The switch has no cases, so every name, null included, falls through to return null.
            switch(memberName)
            {
            }
            return null;
        }
        #endregion
        // End Generated Methods
    }
}
