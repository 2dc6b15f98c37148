/*
 * Builds the Quantic_D_4 room wave. It is a BaseRoomWaves entity with five ScoreLevel tiers and
 * one DestructibleObjectPointer, Fred, which is placed in the list of objects to defend. It sets
 * the room's name, background, camera bounds, exit timer, unlocked item and tier rewards.
 * InitializeEntity creates the children and fills the lists before calling the base,
 * PostInitialize writes the room values, and AddToManagersBottomUp registers the tiers and Fred
 * and attaches them to this entity. Activity, Destroy and ConvertToManuallyUpdated forward to each
 * child list, and static flags gate a one-time unload registration with the named content manager.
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
	public class Quantic_D_4 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get
            {
                // The getter and setter forward to the base class's static, so this class shares
                // one stored name with BaseRoomWaves and Quantic_Boss.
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
        /// The tiers are constructed without manager registration, and AddToManagersBottomUp
        /// registers them later.
        /// </summary>
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        
        // Declare the ObjectToDestroy pointers
        DestructibleObjectPointer Fred;

        /// <summary>
        /// These statics are per class: the lock guards unload registration, and both flags are
        /// reset in UnloadStaticContent.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
		#endregion

		// Generated Methods
		#region Methods

		public Quantic_D_4(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		public Quantic_D_4(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// The shared static is overwritten with the caller's name once the base constructor
			// returns.
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content loads before the children are built.
			LoadStaticContent(ContentManagerName);
            // The lists have to exist before the Add calls, and each tier passes addToManagers
            // false so it stays unregistered until AddToManagersBottomUp.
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
            
            // Fred is created unregistered like the tiers, and ObjectToDestroyList is left empty
            // in this room.
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";
			
			// Add order gives the indices 0 to 4 for Level1 to Level5.
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			// Fred is the only entry in ObjectToDefendList, at index 0.
			ObjectToDefendList.Add(Fred);
			
			
			
			

			// The base initializer is called after all children are listed.
			base.InitializeEntity(addToManagers);
		}
        
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
		    LayerProvidedByContainer = layerToAddTo;
			// CustomInitialize is called only after the base has added the entity.
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}

        public override void Activity()
        {
            base.Activity();
            // Activity call on shapes, layers etc. managed by this entity
			
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
			    // A backward walk with a bound recheck survives removals made inside Activity. For
			    // example, if Fred's Activity empties the defend list, the loop ends with no index
			    // left to visit.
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
            // The base is destroyed first, then the children.
            base.Destroy();
            
			// Iterating in reverse keeps the unvisited indices valid if Destroy removes the
			// current item.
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
			
			
			


	        // The custom hook runs last, after all child lists are destroyed.
	        CustomDestroy();

        }
		public override void PostInitialize ()
		{
            base.PostInitialize();
			// We set these in reverse so that behaviors that subscribe to the callback
			// have a chance to do things before the FRB engine does them.
			RoomName = "Quantic_D_4";
			// The background is named separately from the room.
			BackgroundName = "Quantic_Tetro_Rail";
			// The camera window spans 40 units across (-20 to 20) and 34 units vertically (-42 to
			// -8).
			CameraMinimumX = -20f;
			CameraMinimumY = -42f;
			CameraMaximumX = 20f;
			CameraMaximumY = -8f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = "Supply_Repair_Kit";
			HasLight = false;
			// The score steps are 15000, 5000, 4000 and 3000 (0, 15000, 20000, 24000, 27000),
			// while money drops from 50 down to 5.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 15000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 20000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 24000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 27000;
            
            
            
            
            


		}
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
			// Zeroing the pose first makes AttachTo(this, true), which preserves world position,
			// store each child's current world coordinates as its offset from this entity.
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
                // These duplicate the PostInitialize values, so the two places must be edited
                // together.
                Level1.MoneyReward = 50;
                Level1.ScoreValue = 0;
			// A tier already attached elsewhere is left on its existing parent.
			if (Level1.Parent == null)
			{
			    Level1.AttachTo(this, true);
			}

			Level2.AddToManagers(layerToAddTo);
                Level2.MoneyReward = 20;
                Level2.ScoreValue = 15000;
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
                Level4.ScoreValue = 24000;
			if (Level4.Parent == null)
			{
			    Level4.AttachTo(this, true);
			}

			Level5.AddToManagers(layerToAddTo);
                Level5.MoneyReward = 5;
                Level5.ScoreValue = 27000;
			if (Level5.Parent == null)
			{
			    Level5.AttachTo(this, true);
			}

                // Fred is registered after the tiers and gets no reward values, and it is attached
                // while the pose is still zeroed, so its world position becomes its offset.
                Fred.AddToManagers(layerToAddTo);

			if (Fred.Parent == null)
			{
			    Fred.AttachTo(this, true);
			}
			// Putting the saved pose back moves the attached children with the entity.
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
            // Absolute positions are refreshed for the entire tree before the entity stops
            // updating automatically, so it freezes where it currently is.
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
            // The name is assigned on every call, even when nothing is loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set ahead of the lock, so this block runs only once until
                // UnloadStaticContent resets it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered with the global content manager, so for that
                    // manager the loaded flag is never cleared.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_D_4StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		

		
        
        public static void UnloadStaticContent()
        {
            // Resetting both flags lets the next load register the unload callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		    
        }
		object GetMember(string memberName)
		{
		    // With no cases in the switch, any member name yields null.
		    switch (memberName)
		    {
			}
			return null;
		}
		#endregion

		#region Custom Code
		/// <summary>
		/// These empty hooks are invoked from AddToManagers, Activity, Destroy and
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
