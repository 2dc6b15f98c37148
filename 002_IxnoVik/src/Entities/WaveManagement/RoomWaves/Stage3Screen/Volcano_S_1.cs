/*
 * Sets up one volcano room's waves: it creates five ScoreLevel children, gives each a money reward
 * and score value, and sets the room's name, background, camera bounds, exit timer and unlocked
 * item. InitializeEntity builds the lists and children before the base class runs.
 * AddToManagersBottomUp registers and attaches the children. Activity, Destroy and
 * ConvertToManuallyUpdated pass each call on to the child lists. Static loading is guarded by
 * per-class flags and registers UnloadStaticContent once with a non-global content manager so
 * those flags can be reset when it unloads.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Instructions;
using IxnoVik.Screens;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_S_1 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// The five score tiers are created in InitializeEntity and added to ScoreLevels there, and
        /// their reward and score are written in both PostInitialize and AddToManagersBottomUp.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Empty hook, run at the end of AddToManagers after the base registration.
        /// </summary>
        private void CustomInitialize()
		{


		}
		/// <summary>
		/// Empty hook, run last in each Activity call after every child list has been updated.
		/// </summary>
		private void CustomActivity()
		{


		}
		
		/// <summary>
		/// Empty hook, run last in Destroy after every child list has been destroyed.
		/// </summary>
		private void CustomDestroy()
		{


		}
        /// <summary>
        /// Empty hook, reached only when LoadStaticContent finds IsStaticContentLoaded false.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }
        /// <summary>
        /// Reads and writes the static value on BaseRoomWaves, so every class that goes through
        /// this property shares one name, and setting it here changes it for all of them.
        /// </summary>
        public static new string ContentManagerName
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
		/// <summary>
		/// Defaults addToManagers to true.
		/// </summary>
		public Volcano_S_1(string contentManagerName) : 
			this(contentManagerName, true)
		{
        }
		
		public Volcano_S_1(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            // Runs after the base constructor returns and stores the name in the shared static
            // property.
            ContentManagerName = contentManagerName;
        }
		
		protected override void InitializeEntity(bool addToManagers)
		{

			// Static loading comes first, before any list or child is created.
			LoadStaticContent(ContentManagerName);
            #region PositionedObjectList Creation
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Children are created with addToManagers false and are registered later, on the
            // caller's layer, in AddToManagersBottomUp.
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
            #endregion
            #region Attach to collections and account for references
            #region Level1 Attach/References
            this.ScoreLevels.Add(Level1);
            #endregion
            #region Level2 Attach/References
            this.ScoreLevels.Add(Level2);
            #endregion
            #region Level3 Attach/References
            this.ScoreLevels.Add(Level3);
            #endregion
            #region Level4 Attach/References
            this.ScoreLevels.Add(Level4);
            #endregion
            #region Level5 Attach/References
            this.ScoreLevels.Add(Level5);
            #endregion
            #endregion


            // The base call comes last, so the lists and all five children already exist when it
            // runs.
            base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// The layer is stored before the base call, so it is already set while the base
			// registers this entity.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
            CustomInitialize();
		}

		public override void Activity ()
		{
            base.Activity();
			
			// Not calling SolidCollision
			#region ScoreLevels
		    for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                // Walking down from the last index means an item that removes itself does not
                // shift the indices still to visit. If one Activity removes several items, i can
                // pass Count. For example, with 3 items, if item 2 removes items 1 and 2, Count
                // becomes 1 and i = 1 fails this check.
                if (i < this.ScoreLevels.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    this.ScoreLevels[i].Activity();
                }
            }
			#endregion

			#region ObjectToDestroyList

             // Uses the same backward walk and bounds check as ScoreLevels.
             for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
             {
                 if (i < this.ObjectToDestroyList.Count)
                 {
                     // We do the extra if-check because activity could destroy any number of entities
                     this.ObjectToDestroyList[i].Activity();
                 }
             }
			#endregion
			
			#region ObjectToDefendList

             for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
             {
                 if (i < this.ObjectToDefendList.Count)
                 {
                     // We do the extra if-check because activity could destroy any number of entities
                     this.ObjectToDefendList[i].Activity();
                 }
             }
			#endregion
			

			
			
            CustomActivity();





		}
		
		public override void Destroy()
		{
			base.Destroy();

            #region Waves

            // Each list is walked from the end. If an entry's Destroy takes that entry out of the
            // list, the lower indices still to visit stay the same.
            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                Waves[i].Destroy();
            }
            #endregion
            #region ScoreLevels

            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                ScoreLevels[i].Destroy();
            }
            #endregion
            #region ObjectToDestroyList

            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                ObjectToDestroyList[i].Destroy();
            }
            #endregion
            #region ObjectToDefendList

            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                ObjectToDefendList[i].Destroy();
            }
            #endregion


		
            CustomDestroy();
		}

		public override void PostInitialize ()
		{
			// Runs after base.PostInitialize, so any value the base gives these properties is
			// replaced here.
			base.PostInitialize();
            RoomName = "Volcano_S_1";
            BackgroundName = "Volcano_Round";
            // The camera bounds span X from -10 to 10 and Y from -35 to -15, which is a 20 by 20
            // range.
            CameraMinimumX = -10f;
            CameraMinimumY = -35f;
            CameraMaximumX = 10f;
            CameraMaximumY = -15f;
            TimeBeforeExitAvailable = 150f;
            CountDown = 0f;
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = false;
            // Rewards fall from 50 to 5 while ScoreValue rises from 0 to 22000 across Level1 to
            // Level5. The same ten numbers are set again in AddToManagersBottomUp, so change both
            // places together, or the result depends on which method ran last.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 12000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 16000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 18000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 22000;
		}

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The parent's transform is saved and zeroed so that AttachTo with changeRelative true
            // measures each child against a parent at the origin. For example, a child at world X
            // 3 gets relative X 3, and once the parent is restored to X 5 the child sits at world
            // X 8.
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

            // Each child goes on the same layer and is attached only if it has no parent yet, so a
            // child already attached elsewhere keeps that parent.
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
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
            Level3.ScoreValue = 16000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 18000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 22000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Restoring the saved transform carries the attached children along with the parent.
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
            // Attachments and positions are brought up to date before automatic updating stops, so
            // the values that stay fixed are current ones.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Every entry in each of the four lists is converted as well.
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
        public static  void LoadStaticContent (string contentManagerName)
		{
            // The name is stored on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
            // The flag is checked and set outside the lock; only the unload registration runs
            // inside it.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
            lock (mLockObject)
            {
                // Registration is skipped for the global content manager and happens only once,
                // until UnloadStaticContent clears mHasRegisteredUnload.
                if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    // The string key names this class's unload callback within the content
                    // manager.
                    FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_S_1StaticUnload", UnloadStaticContent);
                    mHasRegisteredUnload = true;
                }
            }
            // This call sits inside the if block, so custom loading runs only when
            // IsStaticContentLoaded was false.
            CustomLoadStaticContent(contentManagerName);
		}
        }

        /// <summary>
        /// Unloads the static content and allows it to be reloaded.
        /// </summary>
        public static  void UnloadStaticContent ()
		{
                // Clearing both flags lets the next LoadStaticContent call load again and register
                // this method again.
                IsStaticContentLoaded = false;


                #region Reset mHasRegisteredUnload so that StaticUnload is registered if needed

                    mHasRegisteredUnload = false;
                #endregion
		}
        /// <summary>
        /// The switch has no cases, so every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }
        /// <summary>
        /// These statics belong to this class alone, so each room class tracks its own load and
        /// registration state, while ContentManagerName is shared through the base.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
		
	}
}
