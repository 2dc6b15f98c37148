/*
 * Builds the Quantic_Boss room wave. It is a BaseRoomWaves entity that owns five ScoreLevel tiers
 * and empty wave, destroy and defend lists, and it sets the room's name, background, camera
 * bounds, exit timer and per-tier rewards. InitializeEntity creates the children and fills
 * ScoreLevels before handing off to the base class. PostInitialize writes the room values, and
 * AddToManagersBottomUp registers each tier and attaches it to this entity. Activity, Destroy and
 * ConvertToManuallyUpdated pass through to the child lists, and a static load/unload pair tracks
 * one-time setup with flags shared by every instance of this class.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Entity = FlatRedBall.PositionedObject;
using IxnoVik.Entities;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	/// <summary>
	/// The IDestroyable contract is met through the Destroy override below.
	/// </summary>
	public class Quantic_Boss : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get
            {
                // Reads and writes go straight to the base class's static, so a value set here is
                // the same one that BaseRoomWaves and Quantic_D_4 see.
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }
        // Generated Fields
		#region Fields
        ScoreLevel Level1;
        /// <summary>
        /// The tiers are created unregistered in InitializeEntity and only added to managers in
        /// AddToManagersBottomUp.
        /// </summary>
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;

        /// <summary>
        /// These statics belong to this class alone: the lock guards unload registration, and
        /// UnloadStaticContent clears both flags together.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
		#endregion

		// Generated Methods
		#region Methods

		public Quantic_Boss(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		public Quantic_Boss(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// The caller's name is written into the shared static after the base constructor has
			// finished.
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content is loaded before any child object is created.
			LoadStaticContent(ContentManagerName);
            // The lists must exist before the Add calls below, and the tiers are built with
            // addToManagers false so they stay out of the engine until AddToManagersBottomUp.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();Level1 = new ScoreLevel(ContentManagerName, false);
            Level1.Name = "Level1";
            
            Level2 = new ScoreLevel(ContentManagerName, false);
            Level2.Name = "Level2";
            
            Level3 = new ScoreLevel(ContentManagerName, false);
            Level3.Name = "Level3";
            
            Level4 = new ScoreLevel(ContentManagerName, false);
            Level4.Name = "Level4";
            
            Level5 = new ScoreLevel(ContentManagerName, false);
            Level5.Name = "Level5";
            
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			
			// Insertion order fixes the indices, so Level1 is ScoreLevels[0] and Level5 is
			// ScoreLevels[4].
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			
			
			
			
			
			
			
			

			// Base initialization runs only after every child is in its list.
			base.InitializeEntity(addToManagers);
		}
        
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
		    LayerProvidedByContainer = layerToAddTo;
			// CustomInitialize runs only after the base registration has completed.
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}

        public override void Activity()
        {
            base.Activity();
            // Activity call on shapes, layers etc. managed by this entity
			
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
			    // Iteration runs backwards and rechecks the bound, so removals during an Activity
			    // call skip stale indices instead of throwing. For example, with 5 items, if index
			    // 4 removes two of them, i = 3 fails 3 < 3 and is skipped, and index 2 still runs.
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
			
			
			

            //After Custom Activity
            
			CustomActivity();

        }
        public override void Destroy()
        {
            // The base is torn down before the children.
            base.Destroy();
            
			// Going from the end means that if a Destroy call takes its item out of the list, the
			// items still to visit keep their indices.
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
			
			


	        // The custom hook runs after every child list has been destroyed.
	        CustomDestroy();

        }
		public override void PostInitialize ()
		{
            base.PostInitialize();
			// We set these in reverse so that behaviors that subscribe to the callback
			// have a chance to do things before the FRB engine does them.
			RoomName = "Quantic_Boss";
			BackgroundName = "Quantic_Boss";
			// The camera window is 30 units wide (-15 to 15) but only 2.25 units tall (-33.75 to
			// -31.5).
			CameraMinimumX = -15f;
			CameraMinimumY = -33.75f;
			CameraMaximumX = 15f;
			CameraMaximumY = -31.5f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = false;
			// Money falls 50, 20, 15, 10, 5 as ScoreValue climbs 0, 8000, 9000, 10000, 12000.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 8000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 9000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 10000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 12000;
            
            
            
            
            


		}
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
			// The pose is saved and zeroed so that AttachTo(this, true), which keeps a child's
			// world position, turns that position directly into its offset. For example, a tier at
			// (0, 3, 0) stays 3 units above this entity once the pose is restored.
			float oldXRotation = RotationX;
			float oldYRotation = RotationY;
			float oldZRotation = RotationZ;
			float oldXPosition = X;
			float oldYPosition = Y;
			float oldZPosition = Z;
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			Level1.AddToManagers(layerToAddTo);
                // These are the same values PostInitialize writes, so a change to one set must
                // also be made to the other.
                Level1.MoneyReward = 50;
                Level1.ScoreValue = 0;
			// A tier that already has a parent keeps it.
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
                Level3.ScoreValue = 9000;
			if (Level3.Parent == null)
			{
			    Level3.AttachTo(this, true);
			}

			Level4.AddToManagers(layerToAddTo);
                Level4.MoneyReward = 10;
                Level4.ScoreValue = 10000;
			if (Level4.Parent == null)
			{
			    Level4.AttachTo(this, true);
			}

			Level5.AddToManagers(layerToAddTo);
                Level5.MoneyReward = 5;
                Level5.ScoreValue = 12000;
			if (Level5.Parent == null)
			{
			    Level5.AttachTo(this, true);
			}
			// Restoring the pose carries the attached children along with it.
			X = oldXPosition;
			Y = oldYPosition;
			Z = oldZPosition;
			RotationX = oldXRotation;
			RotationY = oldYRotation;
			RotationZ = oldZRotation;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Absolute positions are updated for the whole tree before the entity leaves automatic
            // updating, so it freezes at its current values.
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
            // The name is stored on every call, even when the content is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock, so this block runs once until
                // UnloadStaticContent clears it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager is skipped, so no unload callback is registered
                    // there and the loaded flag stays set.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_BossStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		

		
        
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call register the callback
            // again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		    
        }
		object GetMember(string memberName)
		{
		    // The switch has no cases, so every name returns null.
		    switch (memberName)
		    {
			}
			return null;
		}
		#endregion

		#region Custom Code
		/// <summary>
		/// These empty hooks are called from AddToManagers, Activity, Destroy and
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
