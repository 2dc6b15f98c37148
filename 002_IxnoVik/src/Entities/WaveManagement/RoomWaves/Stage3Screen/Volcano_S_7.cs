/*
 * Sets up another volcano room's waves the same way: five ScoreLevel children get a reward and
 * score value, and the room gets its name, background, camera bounds and exit timer, with a longer
 * exit time and lower score values. InitializeEntity creates the children and lists before the
 * base class runs. AddToManagersBottomUp registers the children on the caller's layer and attaches
 * them. Activity, Destroy and ConvertToManuallyUpdated pass each call on to the child lists.
 * LoadStaticContent uses this class's own flags to load once and to register UnloadStaticContent
 * with a non-global content manager.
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
	public class Volcano_S_7 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// The five score tiers are created and added to ScoreLevels in InitializeEntity, with
        /// their numbers written in both PostInitialize and AddToManagersBottomUp.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Forwards to the static value on BaseRoomWaves, so a name set through any class using it
        /// is seen by all of them.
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
		public Volcano_S_7(string contentManagerName) : 
			this(contentManagerName, true)
		{
        }
		
		public Volcano_S_7(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            // Runs once the base constructor has returned, writing the name into the shared static
            // property.
            ContentManagerName = contentManagerName;
        }
		
		protected override void InitializeEntity(bool addToManagers)
		{

			// Static content is loaded before any list or child is built.
			LoadStaticContent(ContentManagerName);
            #region PositionedObjectList Creation
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // addToManagers is false here; the children are registered later in
            // AddToManagersBottomUp on the layer given there.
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


            // Called last, so the lists and the five children exist before the base runs.
            base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// The layer is kept before the base call so it is already set during the base
			// registration.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
            // CustomInitialize runs after the base AddToManagers has returned.
            CustomInitialize();
		}

		public override void Activity ()
		{
            base.Activity();
			
			// Not calling SolidCollision
			#region ScoreLevels
		    for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                // The loop runs downward so an item that removes itself does not shift the indices
                // still ahead. If one Activity removes several items, i can reach Count or beyond.
                // For example, with 4 items, if item 3 removes items 2 and 3, Count is 2 and i = 2
                // fails here.
                if (i < this.ScoreLevels.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    this.ScoreLevels[i].Activity();
                }
            }
			#endregion

			#region ObjectToDestroyList

             // Uses the same downward walk and bounds check as ScoreLevels.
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

            // Downward order keeps the lower indices unchanged if an entry's Destroy removes that
            // entry from its list.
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
			// Values below replace anything base.PostInitialize may have assigned to the same
			// properties.
			base.PostInitialize();
            RoomName = "Volcano_S_7";
            BackgroundName = "Volcano_Round";
            // The camera range is X -10 to 10 and Y -35 to -15, each 20 units wide.
            CameraMinimumX = -10f;
            CameraMinimumY = -35f;
            CameraMaximumX = 10f;
            CameraMaximumY = -15f;
            // The exit time is 195 here, and no unlocked item is named.
            TimeBeforeExitAvailable = 195f;
            CountDown = 0f;
            UnlockedItem = "";
            HasLight = false;
            // Rewards go 50, 20, 15, 10, 5 while ScoreValue goes 0, 8500, 11000, 13000, 15000.
            // AddToManagersBottomUp writes the same numbers again, so any change must be repeated
            // there, or whichever method ran last wins.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 11000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 13000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 15000;
		}

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Position and rotation are saved and zeroed so that AttachTo with changeRelative true
            // records each child's current world values as its relative ones. For example, a child
            // at world Y -20 gets relative Y -20, and after the parent returns to Y 4 the child is
            // at Y -16.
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

            // Each child joins the same layer and is attached only when it has no parent, so an
            // existing parent is kept.
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8500;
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
            // Putting back the saved transform moves the attached children with the parent.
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
            // Dependencies are updated first, so the positions that stop updating automatically
            // are current.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Every entry in each of the four lists is converted too.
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
            // The name is written on every call, whether or not content is already loaded.
            ContentManagerName = contentManagerName;
            // The loaded flag is tested and set outside the lock; the lock covers only the unload
            // registration.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
            lock (mLockObject)
            {
                // No registration is made for the global content manager, and at most one is made
                // until UnloadStaticContent clears mHasRegisteredUnload.
                if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    // The key string identifies this class's unload callback within that content
                    // manager.
                    FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_S_7StaticUnload", UnloadStaticContent);
                    mHasRegisteredUnload = true;
                }
            }
            // This call is inside the if block, so it runs only on a first load or a reload after
            // unloading.
            CustomLoadStaticContent(contentManagerName);
		}
        }

        /// <summary>
        /// Unloads the static content and allows it to be reloaded.
        /// </summary>
        public static  void UnloadStaticContent ()
		{
                // Resetting both flags lets a later LoadStaticContent load again and register this
                // method again.
                IsStaticContentLoaded = false;


                #region Reset mHasRegisteredUnload so that StaticUnload is registered if needed

                    mHasRegisteredUnload = false;
                #endregion
		}
        /// <summary>
        /// With no cases in the switch, every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }
        /// <summary>
        /// Empty hook, called at the end of AddToManagers.
        /// </summary>
        private void CustomInitialize()
        {


        }
        /// <summary>
        /// Empty hook, called last in Activity after every list has been updated.
        /// </summary>
        private void CustomActivity()
        {


        }
        /// <summary>
        /// Empty hook, called last in Destroy after every list has been destroyed.
        /// </summary>
        private void CustomDestroy()
        {


        }
        /// <summary>
        /// Empty hook, called only from the guarded block of LoadStaticContent.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }
        /// <summary>
        /// These statics are declared in this class, so its load and registration state is separate
        /// from other room classes even though ContentManagerName is shared.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
		
	}
}
