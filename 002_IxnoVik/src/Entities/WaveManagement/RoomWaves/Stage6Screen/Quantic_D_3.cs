/*
 * Sets up one room's wave data as a BaseRoomWaves subclass that owns five ScoreLevel children and
 * one DestructibleObjectPointer, Fred, which is the only member of ObjectToDefendList. It also
 * sets the room's name, background, camera limits, exit timer and per-level money and score
 * values. InitializeEntity builds the lists and children unregistered. AddToManagersBottomUp
 * registers each child on the layer and attaches it to this object, and PostInitialize writes the
 * room settings. Activity steps the score levels and both pointer lists, and Destroy tears down
 * base state before each child list. Static content flags and the lock are per class, while the
 * content manager name lives on BaseRoomWaves.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Content;
using IxnoVik.Performance;

using FlatRedBall.Math.Geometry;


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	/// <summary>
	/// Through IDestroyable, the Destroy method below is how this room and its children are torn
	/// down.
	/// </summary>
	public class Quantic_D_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made static so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Reads and writes pass through to the static on BaseRoomWaves, so the name is shared
            // with any code that uses that static.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        #region Fields
        /// <summary>
        /// These five objects are also the five entries of ScoreLevels; their money and score
        /// values are set in PostInitialize and again in AddToManagersBottomUp.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        /// <summary>
        /// The pointer placed in ObjectToDefendList; unlike the levels it gets no reward or score
        /// values.
        /// </summary>
        DestructibleObjectPointer Fred;
        #endregion

        #region Initialize

        /// <summary>
        /// Passes true as addToManagers to the two-argument constructor.
        /// </summary>
        public Quantic_D_3(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }


        public Quantic_D_3(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            // Set after the base constructor finishes, and the setter writes the shared
            // BaseRoomWaves static.
            ContentManagerName = contentManagerName;
        }
			

		/// <summary>
		/// Every child is built before base.InitializeEntity, so the lists and objects exist when
		/// the base runs; all are created with addToManagers false and join the managers only in
		/// AddToManagersBottomUp.
		/// </summary>
		protected override void InitializeEntity (bool addToManagers)
		{
			// Don't delete this line!  If we lazy-load content it could create inconsistencies
            LoadStaticContent(ContentManagerName);
            // New lists replace any the base held; ObjectToDestroyList stays empty in this room.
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
            Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";
            // Add order sets index order: Level1 is ScoreLevels[0] through Level5 at
            // ScoreLevels[4], and Fred is ObjectToDefendList[0].
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            ObjectToDefendList.Add(Fred);
			
			
			base.InitializeEntity(addToManagers);
		}

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is recorded before the base call, and CustomInitialize runs only once
            // base.AddToManagers has returned.
            LayerProvidedByContainer = layerToAddTo;
			
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        #endregion



        #region Destroy

        public override void Activity()
        {
        base.Activity();
        
        // Counting down from Count - 1 skips the loop entirely on an empty list; with five levels
        // i takes 4, 3, 2, 1, 0.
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
        
        // With Fred as the only entry, i starts at 0 and Fred.Activity runs once per Activity
        // call.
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
		/// Base teardown runs first, then each list from its highest index down, so lower indices
		/// stay valid if a child's Destroy removes its own entry; CustomDestroy comes last.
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
        /// Because the base call comes first, each assignment below overrides any value
        /// base.PostInitialize gave the same member.
        /// </summary>
        public override void PostInitialize ()
		{
            base.PostInitialize();
            this.RoomName = "Quantic_D_3";
            this.BackgroundName = "Quantic_BiSphere";
            // X may range from -12 to 12, which is 24 units wide, and Y from -35 to -15, which is
            // 20 units tall.
            this.CameraMinimumX = -12;
            this.CameraMinimumY = -35;
            this.CameraMaximumX = 12;
            this.CameraMaximumY = -15;
            this.TimeBeforeExitAvailable = 190;
            this.CountDown = 0;
            this.UnlockedItem = "";
            this.HasLight = false;
            // ScoreValue rises from 0 at Level1 to 25000 at Level5 while MoneyReward falls from 50
            // to 5; AddToManagersBottomUp repeats these numbers, so a change must be made in both
            // places.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 12000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 18000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 21000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 25000;
        }
        #endregion


        #region AddToManagersBottomUp
        /// <summary>
        /// The base call comes first, then the five levels and Fred are registered on the layer and
        /// attached in that order.
        /// </summary>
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
            

            // Zeroing this object's position and rotation means AttachTo with true stores each
            // child's current world placement as its relative offset, free of this object's
            // transform.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            

            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A child is attached here only if it has no parent yet, so one already attached
            // elsewhere keeps that parent.
            if (Level1.Parent == null)
            {
                Level1.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 12000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 18000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 21000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 25000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            // Fred goes through the same register-then-attach step as the levels but has no values
            // to set.
            Fred.AddToManagers(layerToAddTo);
            if (Fred.Parent == null)
            {
                Fred.AttachTo((FlatRedBall.PositionedObject)this, true);
            }
            // Restoring the saved transform carries every attached child along through its
            // relative offset.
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
        /// ForceUpdateDependenciesDeep updates the hierarchy before
        /// SpriteManager.ConvertToManuallyUpdated, so the values held after conversion match the
        /// current parents; children then convert in list order.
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
        /// The shared content manager name is overwritten on every call; loading and unload
        /// registration only happen while IsStaticContentLoaded is false.
        /// </summary>
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // Setting the flag before taking the lock lets two threads both pass the outer
                // test; rechecking mHasRegisteredUnload inside the lock stops a second
                // registration.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Make sure this was loaded just in case one thread 
                    // sneaks through the first if check.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        // No unload method is added for the global content manager; any other
                        // manager gets UnloadStaticContent under the key Quantic_D_3StaticUnload.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_D_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Runs once per load cycle, after the lock is released.
                CustomLoadStaticContent(contentManagerName);
            }
        }

		public static void UnloadStaticContent ()
		{
			// Resetting both flags lets the next LoadStaticContent call load and register again.
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}
// Generated Code
        private object GetMember(string memberName)
        {
            // With no cases in the switch, any memberName reaches return null.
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
		/// CustomActivity ends Activity, CustomDestroy ends Destroy, and CustomLoadStaticContent
		/// runs only on the first LoadStaticContent of a load cycle; each is empty.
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
        /// These static flags belong to Quantic_D_3 and are shared by all its instances, apart from
        /// other room classes' flags.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
#endregion
	}
}
