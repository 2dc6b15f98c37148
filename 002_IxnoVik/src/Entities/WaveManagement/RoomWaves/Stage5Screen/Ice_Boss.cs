/*
 * Sets up one room-wave entity with five score tiers and fixed room settings, and passes per-frame
 * activity, teardown and manual-update conversion on to its child collections. InitializeEntity
 * loads the static content, builds the collections and tiers, and then hands over to the base.
 * PostInitialize writes the room's name, camera bounds and tier rewards. AddToManagersBottomUp
 * registers each tier and attaches it to the room. Static content state is shared by all instances
 * and is reset by an unload callback registered on the named content manager.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public class Ice_Boss : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// Each tier is also added to ScoreLevels, so the activity, destroy and conversion loops
        /// reach it through the list rather than through these fields.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Both accessors go through the base class's static, so a set from any instance or
            // subclass changes the name for all of them.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        public Ice_Boss (string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		public Ice_Boss(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// This runs after the base constructor has finished, so the shared name holds this
			// value only from this point on.
			ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
            // The lists and tiers exist before base.InitializeEntity runs at the end of this
            // method, so any base code reached from there finds them non-null.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Tiers are built with addToManagers false; they are registered later in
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
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

            // Insertion order fixes the list index: Level1 is at index 0 and Level5 at index 4.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
			
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            // The layer is stored before the base call, and CustomInitialize runs only after base
            // registration has finished.
            LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		public override void Activity ()
		{
			base.Activity();
			
            // The loop runs in reverse and checks each index, so a call that shrinks the list is
            // skipped over rather than throwing. For example, with 5 tiers, if the call at i=4
            // removes two tiers, then i=3 fails 3 < 3 and is skipped.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    ScoreLevels[i].Activity();
                }
            }
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    ObjectToDestroyList[i].Activity();
                }
            }
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    ObjectToDefendList[i].Activity();
                }
            }
			
			
			
			
			CustomActivity();
		}
		
		public override void Destroy ()
		{
            // Children are destroyed from last to first, so one that removes itself from its list
            // does not shift the items still to be visited.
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
            RoomName = "Ice_Boss";
            BackgroundName = "Ice_Boss";
            // The camera is bounded to X in -30..30 and Y in -40..30.
            CameraMinimumX = -30;
            CameraMinimumY = -40;
            CameraMaximumX = 30;
            CameraMaximumY = 30;
            TimeBeforeExitAvailable = 1E+10F;
            CountDown = 0;
            UnlockedItem = "Equipment_Bomb";
            HasLight = false;

            // Level1 pays the most money and scores 0. Levels 2 to 5 score 9000 to 15000 in steps
            // of 2000, while money drops 20, 15, 10, 5. AddToManagersBottomUp writes the same
            // values again, so a change must be made in both places.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 9000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 11000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 13000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 15000;
        }
		
		 public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The room's position and rotation are saved and zeroed so that AttachTo with
			// changeRelative true stores each tier's current absolute placement as its relative
			// offset. Restoring them afterwards carries the attached tiers along with the room.
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			X = 0.0f;
			Y = 0.0f;
			Z = 0.0f;
			RotationX = 0f;
			RotationY = 0f;
			RotationZ = 0f;
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// A tier that already has a parent keeps it; only unparented tiers are attached to
			// this room.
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
			Level3.ScoreValue = 11000;
			if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 13000;
			if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 15000;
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
		
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are brought up to date before automatic updating stops, so children
			// keep their current world positions.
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
            // The name is overwritten on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock is taken, so a later call skips loading even
                // while this one is still registering.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Only a non-global content manager gets the unload callback, and only once
                    // until UnloadStaticContent clears mHasRegisteredUnload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_BossStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool bCreateNewContentManager = false;

                if (bCreateNewContentManager &&
                    ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_BossStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Clearing both flags makes the next LoadStaticContent run in full again, including
        /// re-registering the unload callback.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// Returns null for every member name.
        /// </summary>
        object GetMember(string memberName)
        {
            return null;
        }
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		private void CustomInitialize()
		{
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		private void CustomActivity()
		{
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		private void CustomDestroy()
		{
		}
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        /// <summary>
        /// Serializes the check-and-register step on mHasRegisteredUnload across threads.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
	}
}
