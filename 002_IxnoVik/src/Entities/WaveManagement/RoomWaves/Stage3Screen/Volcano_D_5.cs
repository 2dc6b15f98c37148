/*
 * Sets up a single room of waves on top of BaseRoomWaves. InitializeEntity creates five ScoreLevel
 * tiers and one DestructibleObjectPointer to defend, none of them in managers yet. PostInitialize
 * gives the room its camera limits and timing, and AddToManagersBottomUp registers each child and
 * attaches it to the room. Per-frame, teardown and manual-update work runs over the room's lists,
 * while static-content flags are kept per class and reset by an unload callback.
 */
using FlatRedBall;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_D_5 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		// This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }


        
        
        /// <summary>
        /// The tier values appear in both PostInitialize and AddToManagersBottomUp and have to
        /// match.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Sole member of ObjectToDefendList; ObjectToDestroyList stays empty here.
        /// </summary>
        private DestructibleObjectPointer Fred;

        public Volcano_D_5(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public Volcano_D_5(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{
			// First go through and create any entities that may be listed in variables.  
			// This allows us to be order-independent when we assign Entity variables
			LoadStaticContent(ContentManagerName);
			// The backing lists must exist before the Add calls below, which go through the
			// ScoreLevels and ObjectToDefendList properties.
			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Passing false defers registration and attachment to AddToManagersBottomUp.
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
			Fred = new DestructibleObjectPointer(ContentManagerName, false);
			Fred.Name = "Fred";
			
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			ObjectToDefendList.Add(Fred);
			
			// Runs after every child and list is in place.
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		public override void Activity()
		{
			base.Activity();
			
			// Backwards walk with a count recheck, since an Activity call can remove items. With
			// five levels, if the call at i = 4 removes three, the count is 2, so i = 3 and i = 2
			// are skipped and i = 1 runs.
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
		
		public override void Destroy()
		{
			base.Destroy();
			
			// Waves are destroyed here too, each list from its end, between base.Destroy and
			// CustomDestroy.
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
			RoomName = "Volcano_D_5";
			BackgroundName = "Volcano_H";
			// The camera may range over X from -20 to 20 (40 units) and Y from -35 to -16 (19
			// units).
			CameraMinimumX = -20f;
			CameraMinimumY = -35f;
			CameraMaximumX = 20f;
			CameraMaximumY = -16f;
			TimeBeforeExitAvailable = 155f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = false;
			// Rewards drop 50, 20, 15, 10, 5 while thresholds rise 0, 10000, 14000, 16500, 18000.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 10000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 14000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 16500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 18000;
		}
		
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Zeroing the room's transform makes AttachTo(this, true) store each child's current
			// absolute values as its relative offsets. Putting the saved transform back then moves
			// the children along with the room.
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			X = 0f;
			Y = 0f;
			Z = 0f;
			RotationX = 0f;
			RotationY = 0f;
			RotationZ = 0f;
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// Children that already have a parent are left attached where they are.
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
			Level3.ScoreValue = 14000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 16500;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 18000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			Fred.AddToManagers(layerToAddTo);
			if (Fred.Parent == null)
			{
				Fred.AttachTo(this, true);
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
			// Forces all dependencies up to date before the room and its lists are switched to
			// manual updating.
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
			// Overwritten on every call, whether or not content is already loaded.
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				// The flag is raised before the lock, so repeat calls do nothing until
				// UnloadStaticContent lowers it.
				IsStaticContentLoaded = true;
        		lock (mLockObject)
        		{
					// Registration is skipped for the global content manager, leaving the flags
					// set for good. Any other manager gets the callback once, under
					// Volcano_D_5StaticUnload.
					if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
			        {
			        	FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_D_5StaticUnload", UnloadStaticContent);
			            mHasRegisteredUnload = true;
			        }
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}
		public static void UnloadStaticContent ()
		{
			// Resetting both flags makes the next load register again and rerun
			// CustomLoadStaticContent.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
		private object GetMember(string memberName)
		{
			// Always yields null, whatever name is given.
			return null;
		}
		/// <summary>
		/// Empty hook that AddToManagers calls after the base method returns.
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
		private static void CustomLoadStaticContent (string contentManagerName)
		{
		}
		/// <summary>
		/// Each room class declares its own copies, so one class's load state does not affect
		/// another's.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
	}
}
