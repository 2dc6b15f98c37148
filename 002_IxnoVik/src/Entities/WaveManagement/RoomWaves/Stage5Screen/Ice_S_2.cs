/*
 * Sets up one room's wave data as a BaseRoomWaves subclass that owns five ScoreLevel children, and
 * sets the room's name, background, camera limits, exit timer and per-level money and score
 * values. InitializeEntity builds the child lists and levels without registering them.
 * AddToManagersBottomUp later registers each level on the given layer and attaches it to this
 * object, and PostInitialize writes the room settings. Activity steps the score levels and both
 * pointer lists before its custom hook, and Destroy tears down base state and then all four child
 * lists. Static content loading is tracked by per-class flags behind a per-class lock, while the
 * content manager name is shared through BaseRoomWaves.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Content;
using IxnoVik.Performance;

using FlatRedBall.Math.Geometry;


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	/// <summary>
	/// Implementing IDestroyable ties this room to the Destroy method below, which releases it and
	/// every child list.
	/// </summary>
	public class Ice_S_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made static so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Both accessors go straight to the static on BaseRoomWaves, so a name written here is
            // what any other reader of BaseRoomWaves.ContentManagerName sees.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        #region Fields
        /// <summary>
        /// The same five objects are also held in ScoreLevels; they are created in InitializeEntity
        /// and given their values in PostInitialize and AddToManagersBottomUp.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        #endregion

        #region Initialize

        /// <summary>
        /// Forwards with addToManagers set to true to the two-argument constructor.
        /// </summary>
        public Ice_S_2(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }


        public Ice_S_2(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            // Runs after the base constructor returns, and the setter writes the shared static on
            // BaseRoomWaves.
            ContentManagerName = contentManagerName;
        }
			

		/// <summary>
		/// All children are built before base.InitializeEntity runs, so the lists and levels
		/// already exist when the base code runs; levels are made with addToManagers false and only
		/// join the managers in AddToManagersBottomUp.
		/// </summary>
		protected override void InitializeEntity (bool addToManagers)
		{
			// Don't delete this line!  If we lazy-load content it could create inconsistencies
            LoadStaticContent(ContentManagerName);
            // New lists replace whatever the base held; in this room ObjectToDestroyList and
            // ObjectToDefendList are left empty.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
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
            // Add order fixes list order: Level1 becomes ScoreLevels[0] and Level5 becomes
            // ScoreLevels[4].
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
			
			
			base.InitializeEntity(addToManagers);
		}

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is stored before the base call, and CustomInitialize runs only after
            // base.AddToManagers returns.
            LayerProvidedByContainer = layerToAddTo;
			
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        #endregion



        #region Destroy

        public override void Activity()
        {
        base.Activity();
        
        // For an empty list Count - 1 is -1, so the loop body never runs; with five levels i goes
        // 4, 3, 2, 1, 0.
        for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
        {
            if (i < ScoreLevels.Count)
            {
                // Activity calls may result in the entity 
                // being destroyed.  Therefore it may be removed
                // from the list, which would change the indexing.
                // If we didn't do this check then Activity calls may
                // get skipped.
                ScoreLevels[i].Activity();
            }
        }
        
        for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
        {
            if (i < ObjectToDestroyList.Count)
            {
                // Activity calls may result in the entity 
                // being destroyed.  Therefore it may be removed
                // from the list, which would change the indexing.
                // If we didn't do this check then Activity calls may
                // get skipped.
                ObjectToDestroyList[i].Activity();
            }
        }
        
        for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
        {
            if (i < ObjectToDefendList.Count)
            {
                // Activity calls may result in the entity 
                // being destroyed.  Therefore it may be removed
                // from the list, which would change the indexing.
                // If we didn't do this check then Activity calls may
                // get skipped.
                ObjectToDefendList[i].Activity();
            }
        }

        this.CustomActivity();
        }


		/// <summary>
		/// Base teardown comes first, then each list from its last index down, which keeps lower
		/// indices valid if a child's Destroy removes its own entry; CustomDestroy runs last.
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


            this.CustomDestroy();
		}

        #endregion


        #region PostInitialize
        /// <summary>
        /// The base call comes first, so each assignment below replaces anything
        /// base.PostInitialize wrote to the same member.
        /// </summary>
        public override void PostInitialize ()
		{
            base.PostInitialize();
            this.RoomName = "Ice_S_2";
            this.BackgroundName = "Ice_Round";
            // X may range from -8 to 8, which is 16 units wide, and Y from -35 to -15, which is 20
            // units tall.
            this.CameraMinimumX = -8;
            this.CameraMinimumY = -35;
            this.CameraMaximumX = 8;
            this.CameraMaximumY = -15;
            this.TimeBeforeExitAvailable = 190;
            this.CountDown = 0;
            this.UnlockedItem = "";
            this.HasLight = false;
            // ScoreValue climbs from 0 at Level1 to 22000 at Level5 while MoneyReward drops from
            // 50 to 5; AddToManagersBottomUp writes the same numbers again, so both places must be
            // edited together.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 15000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 19000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 22000;
        }
        #endregion


        #region AddToManagersBottomUp
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			
            // We want to make sure that the entire hirerarchy
            // is loaded so theat nothing gets removed we're just
            // going to temporarily zero everything out.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            

            // With this object at the origin and unrotated, AttachTo with true keeps each level's
            // absolute placement, so the stored relative offset equals its current world position
            // and is not skewed by this object's transform.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            

            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A level is only attached here when it has no parent, so one already attached
            // elsewhere keeps that parent.
            if (Level1.Parent == null)
            {
                Level1.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 15000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 19000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 22000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            // Putting the saved transform back moves the attached levels with this object through
            // their relative offsets.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
            
            
            
		}
        #endregion


        #region ConvertToManuallyUpdated
        /// <summary>
        /// ForceUpdateDependenciesDeep runs before SpriteManager.ConvertToManuallyUpdated so the
        /// values fixed by the conversion reflect the current parent chain; children are then
        /// converted in list order.
        /// </summary>
        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < this.Waves.Count; i++)
            {
                Waves[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ScoreLevels.Count; i++)
            {
                ScoreLevels[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
            {
                ObjectToDestroyList[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDefendList.Count; i++)
            {
                ObjectToDefendList[i].ConvertToManuallyUpdated();
            }


        }

        #endregion

        /// <summary>
        /// Every call overwrites the shared content manager name, but the rest only runs while
        /// IsStaticContentLoaded is false.
        /// </summary>
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set outside the lock, so two threads can both pass the outer check;
                // the mHasRegisteredUnload test inside the lock keeps the unload method from being
                // added twice.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Make sure this was loaded just in case one thread 
                    // sneaks through the first if check.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        // The global content manager is skipped; any other gets
                        // UnloadStaticContent under the key Ice_S_2StaticUnload.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_S_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Runs once per load cycle, outside the lock.
                CustomLoadStaticContent(contentManagerName);
            }
        }

		public static void UnloadStaticContent ()
		{
			// Clearing both flags lets the next LoadStaticContent call load again and register the
			// unload method anew.
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}
// Generated Code
        private object GetMember(string memberName)
        {
            // The switch has no cases, so every memberName falls through to return null.
            switch(memberName)
            {
            }
            return null;
        }
// End Code

#region Lock Object
        static object mLockObject = new object();
#endregion

#region Custom Code
		// Write custom methods here!  They won't be overwritten upon resave, like
		// the code above will be.
		void CustomInitialize()
		{
		}
		/// <summary>
		/// CustomActivity is called last in Activity, CustomDestroy last in Destroy, and
		/// CustomLoadStaticContent only from the first LoadStaticContent call of a load cycle; all
		/// three are empty.
		/// </summary>
		void CustomActivity()
		{
		}
		void CustomDestroy()
		{
		}
        static void CustomLoadStaticContent(string contentManagerName)
        {
        }
#endregion
#region Has Unload Check Fields
        /// <summary>
        /// Both flags are static, so they belong to the class and are shared by every Ice_S_2
        /// instance, separate from other room classes' flags.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
#endregion
	}
}
