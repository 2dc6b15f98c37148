/*
 * Defines one room of the wave system, with five ScoreLevel children and three
 * DestructibleObjectPointer children held in the base class's lists, and the room's camera bounds,
 * timers and rewards. InitializeEntity creates the lists and children, AddToManagersBottomUp
 * registers each child and attaches it to the room, and Activity, Destroy and
 * ConvertToManuallyUpdated forward to every list entry after the base call. Static-content state
 * is shared by the class and cleared through an unload callback registered with the named content
 * manager.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math.Geometry;

using FlatRedBall.Math;
using IxnoVik.Entities;



namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public class Ice_A_3 : BaseRoomWaves, IDestroyable
	{        
        #region Fields
        /// <summary>
        /// Guards the check-and-register of the unload callback so two threads cannot both register
        /// it.
        /// </summary>
        private static object mLockObject = new object();
        /// <summary>
        /// Set once the unload callback is added to a non-global content manager, and cleared by
        /// UnloadStaticContent so the next load registers again.
        /// </summary>
        private static bool mHasRegisteredUnload = false;

        /// <summary>
        /// Shared by every instance, so LoadStaticContent runs its body once until
        /// UnloadStaticContent resets it.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		private DestructibleObjectPointer Generator1;
		private DestructibleObjectPointer Generator2;
		private DestructibleObjectPointer Generator3;
		
		#endregion
		
        /// <summary>
        /// Reads and writes the base class's static name, so setting it here changes the value
        /// every BaseRoomWaves-derived room sees.
        /// </summary>
        public static string ContentManagerName
        {
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
		public Ice_A_3(string contentManagerName) : 
			this(contentManagerName, true)
		{

		}

        /// <summary>
        /// The name is stored into the shared static property only after the base constructor has
        /// returned.
        /// </summary>
        public Ice_A_3(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{

			ContentManagerName = contentManagerName;
		}
		
		/// <summary>
		/// Order matters: each list must exist before the Add calls, and base.InitializeEntity runs
		/// last so it sees populated lists. Children are built with addToManagers false and are
		/// registered later in AddToManagersBottomUp.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

            mWaves = new PositionedObjectList<Wave>();

            mScoreLevels = new PositionedObjectList<ScoreLevel>();
             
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

			Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator1.Name = "Generator1";
			
			Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator2.Name = "Generator2";
			
			Generator3 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator3.Name = "Generator3";

            // This class puts nothing in the defend list, so its loops below do nothing unless
            // other code adds entries.
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();

			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			ObjectToDestroyList.Add(Generator1);
			ObjectToDestroyList.Add(Generator2);
			ObjectToDestroyList.Add(Generator3);

			base.InitializeEntity(addToManagers);

		}

		public override void AddToManagers (Layer layerToAddTo)
		{
			// The layer is stored before the base call, and CustomInitialize runs only after the
			// base registration.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
            CustomInitialize();
		}

		public override void Activity()
		{
			base.Activity();
			// We do the extra checks because some of the
            // entities may destroy other entities in their activity.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
                // Example: with three entries, if entry 2's activity removes two of them, the
                // count drops to 1, so i = 1 fails this check and is skipped, and i = 0 still
                // runs.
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
			// Walks each list from the end toward the front.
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
			// The camera spans 30 units in X (-15 to 15) and 30 in Y (-40 to -10).
			RoomName = "Ice_A_3";
			BackgroundName = "Ice_Outside";
			CameraMinimumX = -15f;
			CameraMinimumY = -40f;
			CameraMaximumX = 15f;
			CameraMaximumY = -10f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 160f;
			UnlockedItem = "";
			HasLight = false;
			// Rewards run opposite to thresholds: Level1 pays 50 money at score 0, and Level5 pays
			// 5 at score 18000.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 8000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 12000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 15500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 18000;

		}

		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp (layerToAddTo);
			// Position and rotation are saved and zeroed so that AttachTo(child, true) measures
			// each child's relative offset against the origin. Example: a child at X = 5 while the
			// room sits at X = 100 gets relative X = 5, and after the restore below it sits at X =
			// 105.
			float oldRotationX = this.RotationX;
			float oldRotationY = this.RotationY;
			float oldRotationZ = this.RotationZ;
			float oldX = this.X;
			float oldY = this.Y;
			float oldZ = this.Z;
			this.X = 0f;
			this.Y = 0f;
			this.Z = 0f;
			this.RotationX = 0f;
			this.RotationY = 0f;
			this.RotationZ = 0f;
			Level1.AddToManagers(layerToAddTo);
			// Repeats the values from PostInitialize for each level.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// A child that already has a parent keeps it and is not reattached to this room.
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
			Level3.ScoreValue = 12000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 15500;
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
			// Dependencies are brought up to date first so positions are final before automatic
			// updating stops, and then each child is converted.
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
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
            // The name is stored on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Registration is skipped for the global content manager, so in that case the
                    // flags stay set and UnloadStaticContent is not called through this path.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_A_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags makes the next LoadStaticContent rerun CustomLoadStaticContent
            // and register the callback again.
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
        #region Useful methods

        /// <summary>
        /// Empty hooks, called at the end of AddToManagers, Activity, Destroy and
        /// LoadStaticContent.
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
		
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
		
        #endregion
	}
}
