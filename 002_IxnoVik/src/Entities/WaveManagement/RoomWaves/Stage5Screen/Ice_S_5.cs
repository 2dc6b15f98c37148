/*
 * Defines one wave-based room as a BaseRoomWaves subclass that owns five ScoreLevel children along
 * with wave and objective lists. InitializeEntity builds the empty lists and the five levels
 * without registering them. PostInitialize writes the room's fixed settings and each level's
 * reward pair, and AddToManagersBottomUp later registers and attaches the levels. Activity and
 * Destroy walk the same child lists after the base call. Static loading is tracked by static flags
 * shared by every instance of this class, and those flags are cleared when the owning content
 * manager unloads.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Input;
using IxnoVik.Entities;
using FlatRedBall.Instructions;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public class Ice_S_5 : BaseRoomWaves, IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Reads and writes the static value held on BaseRoomWaves, so a set here changes it
            // for every type that reads that shared value.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }

        // Designer-displayed entities
        private ScoreLevel Level1;
        /// <summary>
        /// Level1 to Level5 are built in InitializeEntity and appended to ScoreLevels, so they also
        /// run and are destroyed through that list.
        /// </summary>
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        /// <summary>
        /// The lock guards only the unload registration in LoadStaticContent; the flags are static,
        /// so they describe the class as a whole rather than one room.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// The switch has no cases, so every name, null included, yields null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        /// <summary>
        /// Empty hooks: CustomInitialize ends AddToManagers, CustomActivity ends Activity,
        /// CustomDestroy ends Destroy, and CustomLoadStaticContent runs on the first
        /// LoadStaticContent after a fresh start or an unload.
        /// </summary>
        void CustomInitialize ()
		{
		}

		void CustomActivity ()
		{
		}

		void CustomDestroy ()
		{
		}

        static void CustomLoadStaticContent (string contentManagerName)
		{
		}

		/// <summary>
		/// Chains to the two-argument constructor with addToManagers set to true.
		/// </summary>
		public Ice_S_5 (string contentManagerName) 
			: this(contentManagerName, true)
		{
		}

		public Ice_S_5 (string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;

		}

		protected override void InitializeEntity (bool addToManagers)
		{
            // Static content is ensured before any child is built, and the lists exist before
            // base.InitializeEntity runs.
            LoadStaticContent(ContentManagerName);
            mWaves = new PositionedObjectList<Wave>();
            mScoreLevels = new PositionedObjectList<ScoreLevel>();

            // Levels are made with addToManagers false; they are registered and attached only in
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
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();
            // Appended in order, so starting from an empty list Level1 sits at index 0 and Level5
            // at index 4.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);

            base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
			// The layer is recorded before the base registers anything, and CustomInitialize runs
			// only after registration completes.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}

		
		public override void Activity ()
		{
			base.Activity();
			// Generated Activity code
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
			    // Walking from the end with a bounds check tolerates removal during Activity: with
			    // five items, if item 4 removes two, Count becomes 3 and i = 3 fails i < Count and
			    // is skipped instead of throwing.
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
			// Base teardown runs first, then waves, score levels and both objective lists, each
			// walked from the end.
			base.Destroy();
			// Generated Destroy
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

        // Generated Methods
		public override void PostInitialize ()
		{
			base.PostInitialize();
			// Camera bounds span 16 units in X (-8 to 8) and 20 in Y (-35 to -15).
			RoomName = @"Ice_S_5";
			BackgroundName = @"Ice_Round";
			CameraMinimumX = -8f;
			CameraMinimumY = -35f;
			CameraMaximumX = 8f;
			CameraMaximumY = -15f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = @"";
			HasLight = false;
			// MoneyReward falls from 50 to 5 across the levels while ScoreValue rises from 0 to
			// 28000; AddToManagersBottomUp writes the same pairs again after each level is
			// registered.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 12000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 18000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 24000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 28000;
		}
		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Position and rotation are saved and zeroed so each level is attached while this room
			// sits unrotated at the origin; the saved transform is restored at the end.
			float rotationXTemp = RotationX;
			float rotationYTemp = RotationY;
			float rotationZTemp = RotationZ;
			float xTemp = X;
			float yTemp = Y;
			float zTemp = Z;
			X = 0f;
			Y = 0f;
			Z = 0f;
			RotationX = 0f;
			RotationY = 0f;
			RotationZ = 0f;
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// Only a level with no parent yet is attached here, so a level that already has a
			// parent keeps it.
			if (Level1.Parent == null)
			{
			    Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 12000;
			if (Level2.Parent == null)
			{
			    Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 18000;
			if (Level3.Parent == null)
			{
			    Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 24000;
			if (Level4.Parent == null)
			{
			    Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 28000;
			if (Level5.Parent == null)
			{
			    Level5.AttachTo(this, true);
			}
			X = xTemp;
			Y = yTemp;
			Z = zTemp;
			RotationX = rotationXTemp;
			RotationY = rotationYTemp;
			RotationZ = rotationZTemp;
		}
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are brought up to date before the sprite manager converts this entity,
			// then every child list is converted in forward order.
			ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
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
            // The loaded flag is set before the lock is taken; registration with a named content
            // manager happens once until UnloadStaticContent clears mHasRegisteredUnload, and it
            // is skipped for the global content manager.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_S_5StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Runs when the content manager unloads; clearing both flags makes the next
            // LoadStaticContent register again and rerun CustomLoadStaticContent.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
    }
}
