/*
 * Sets up one room: five ScoreLevel children plus one DestructibleObjectPointer, Fred, in the
 * defend list. PostInitialize then sets the room's name, background, camera bounds, timers and
 * score tiers. InitializeEntity creates the lists and children. AddToManagersBottomUp registers
 * each child on the layer and attaches it to the room. Activity, Destroy and
 * ConvertToManuallyUpdated pass their call to every child list. Static loading shares its content
 * manager name with BaseRoomWaves and registers an unload callback that clears the load flags.
 */
using System;
using System.Linq;
using IxnoVik.Entities.WaveManagement;
using Microsoft.Xna.Framework;
using FlatRedBall.Graphics;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public  class Ice_D_2 : BaseRoomWaves, IDestroyable
	{
        /// <summary>
        /// Score tiers, each holding a ScoreValue and a MoneyReward; their values are assigned in
        /// both PostInitialize and AddToManagersBottomUp.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        /// <summary>
        /// The only entry in ObjectToDefendList for this room; ObjectToDestroyList stays empty.
        /// </summary>
        DestructibleObjectPointer Fred;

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

        // This is made global so that static lazy-loaded content can access it.
		public static new string ContentManagerName
		{
		    // Forwards to the static BaseRoomWaves value, so setting it from any room class
		    // changes the one name all of them read.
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
		public Ice_D_2(string contentManagerName) : 
			this(contentManagerName, true)
		{

		}
		
		public Ice_D_2(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			// Writes the name into the shared static after the base constructor has run with it.
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
        	// Runs first; it records the content manager name and may register the unload
        	// callback.
        	LoadStaticContent(ContentManagerName);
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
			// Both lists are created even though only the defend list gets an entry, so loops over
			// ObjectToDestroyList see an empty list rather than null.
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

            // Runs last, after every child exists and sits in its list.
            base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// CustomInitialize runs only after base.AddToManagers has returned.
			CustomInitialize();
		}


		public override void Activity()
		{
			base.Activity();
			// Walks backward and rechecks the index each pass, so if an update removes entries,
			// indices past the new end are skipped instead of throwing.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
					ScoreLevels[i].Activity();
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
					ObjectToDestroyList[i].Activity();
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
					ObjectToDefendList[i].Activity();
			}
			CustomActivity();
		}
		
		public override void Destroy()
		{
			// Base teardown runs first, then Waves and each child list, each from the end so an
			// entry that drops out of its list does not shift the ones still to visit.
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
		
		public override void PostInitialize () 
		{
            base.PostInitialize();
            // Camera X spans -13 to 13 (26 units) and Y spans -36 to -14 (22 units).
            RoomName = "Ice_D_2";
            BackgroundName = "Ice_Cross_Rail";
            CameraMinimumX = -13f;
            CameraMinimumY = -36f;
            CameraMaximumX = 13f;
            CameraMaximumY = -14f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 0f;
            UnlockedItem = "Upgrade_CircleAttack";
            HasLight = false;
            // ScoreValue rises 0, 12000, 20000, 25000, 30000 from Level1 to Level5 while
            // MoneyReward falls 50, 20, 15, 10, 5; the same pairs are set again in
            // AddToManagersBottomUp, so a change must be made in both places.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 12000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 20000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 25000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 30000;
            
		}
		
		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// We need to save and then reset the X, Y, Z, RotationX, RotationY, and RotationZ
			// so that attaching to the parent doesn't cause the child to be double-offset.
			// Sure, this isn't the most efficient thing, but changing this behavior can have broader
			// implications so let's not mess with it for now.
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
            
			// Each child is added on the same layer, given its values, and attached only if it has
			// no parent yet, so a child already attached elsewhere keeps that parent.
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
			Level3.ScoreValue = 20000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 25000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 30000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			Fred.AddToManagers(layerToAddTo);
			if (Fred.Parent == null)
			{
				Fred.AttachTo(this, true);
			}

            // Restoring the saved transform carries the attached children along with the room.
            X = oldX;
            Y = oldY;
            Z = oldZ;

            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
		}
		
		public override void ConvertToManuallyUpdated () 
		{
			base.ConvertToManuallyUpdated();
            // Brings every attached child's position up to date before the room stops being
            // updated each frame.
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
            // Updates the shared name on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock, so a later call skips the whole block.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Skipped for the global content manager and when a callback is already
                    // registered; the key names this room's unload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_D_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register the callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

		private object GetMember(string memberName)
		{
			// The switch has no cases, so every name returns null.
			switch(memberName)
			{
			}
			return null;
		}
        
        /// <summary>
        /// Guards the unload registration in LoadStaticContent.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
	}
	
}
