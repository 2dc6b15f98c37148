using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Content;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	/// <summary>
	/// Room on the "Ice_Long" background with five score tiers and no object to defend. Children
	/// are built in InitializeEntity, attached in AddToManagersBottomUp and given their values in
	/// PostInitialize.
	/// </summary>
	public class Ice_S_6 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;
		
		// This is made static so that static lazy-loaded content can access it.
		public static new string ContentManagerName
		{
			// Forwards to the base class's static, so every room class reads and writes one shared
			// name. Setting it here also changes it for BaseRoomWaves.
			get
			{
				return BaseRoomWaves.ContentManagerName;
			}
			set
			{
				BaseRoomWaves.ContentManagerName = value;
			}
		}

		public Ice_S_6(string contentManagerName) : 
			this(contentManagerName, true)
		{
			
			
		}

        public Ice_S_6(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
		{
            // This writes the shared static, so the most recently constructed room decides the
            // name that later content loads and child creation use.
            ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{

            // Runs before any child is created, and stores the name in the shared static that the
            // ScoreLevel constructors below read.
            LoadStaticContent(ContentManagerName);

            #region Create all lists and fill them with name-fooList pairs for InstanceLoaders


            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();

            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Created with addToManagers false; they are added to the managers in
            // AddToManagersBottomUp instead.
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

            #region Assign the base values of all the Lists that were created (instantiated) above.
            

            // Level1 is index 0, and the score thresholds rise from there. Activity and Destroy
            // walk this list from the end, so Level5 is handled first.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            

            #endregion

            #region Initialize all Entities

            // Initialize all entities that are instantiated in this file (such as through list<T> and List<T>.Add(new T())), or 
            // are created in this file and passed to other entities.  

            // We pass in the add to managers argument so that entities know whether or not they were created through the editor.
            // If an entity is created through the editor, EntityFactory will call its AddToManagers call, so all of this initialization
            // will occur there.

            #endregion

            // Call the base's InitializeEntity so that entities like base Screens and the GameClasses (if this screen is a game) 
            // are also initialized.
            base.InitializeEntity(addToManagers);
		}

		
		public override void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
			// Runs last, after the base has added this room to the managers.
			CustomInitialize();
		}

		public override void Activity()
		{
			// Base activity runs first, then score tiers, objects to destroy, objects to defend,
			// and CustomActivity last.
			base.Activity();

			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// During the activity call, the object could destroy itself.  This
					// means the list can get smaller, and if that happens this loop will
					// throw an exception because i is greater than the size of the list.
					// We can guard against by checking to make sure i is small enough.
					// Since i only gets consistently smaller, we don't have to do any extra protection.
                    ScoreLevels[i].Activity();
				}
			}

			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					// During the activity call, the object could destroy itself.  This
					// means the list can get smaller, and if that happens this loop will
					// throw an exception because i is greater than the size of the list.
					// We can guard against by checking to make sure i is small enough.
					// Since i only gets consistently smaller, we don't have to do any extra protection.
                    ObjectToDestroyList[i].Activity();
				}
			}

			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					// During the activity call, the object could destroy itself.  This
					// means the list can get smaller, and if that happens this loop will
					// throw an exception because i is greater than the size of the list.
					// We can guard against by checking to make sure i is small enough.
					// Since i only gets consistently smaller, we don't have to do any extra protection.
                    ObjectToDefendList[i].Activity();
				}
			}
			CustomActivity();
			

		}

		public override void Destroy()
		{
			// Each list is walked from the end, so an item that removes itself during Destroy does
			// not shift the items not yet visited.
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

			// Runs only after every child list has been destroyed.
			CustomDestroy();

		}

		public override void PostInitialize()
		{
			base.PostInitialize();

            RoomName = "Ice_S_6";

            BackgroundName = "Ice_Long";

            // Camera range: X from -22 to 17 (39 units wide) and Y from -30 to -20 (10 units
            // tall).
            CameraMinimumX = -22f;
            CameraMinimumY = -30f;
            CameraMaximumX = 17F;
            CameraMaximumY = -20f;

            TimeBeforeExitAvailable = 190f;

            CountDown = 0F;

            UnlockedItem = "";

            HasLight = false;

            // Higher score thresholds pay less money: 0/50, 5000/20, 8000/15, 12000/10, 16500/5.
            // AddToManagersBottomUp assigns the same values again, so change both places, because
            // whichever runs last wins.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;

            Level2.MoneyReward = 20;
            Level2.ScoreValue = 5000;

            Level3.MoneyReward = 15;
            Level3.ScoreValue = 8000;

            Level4.MoneyReward = 10;
            Level4.ScoreValue = 12000;

            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16500;

		}

		
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
		    base.AddToManagersBottomUp(layerToAddTo);
			// We want to set this incase it was spun in the editor.
			// We also want the orignial rotation values.
			float rotationXBeforeAttach = RotationX;
			float rotationYBeforeAttach = RotationY;
			float rotationZBeforeAttach = RotationZ;
			// Position is saved as well. All six values are zeroed below so the children attach to
			// an unmoved, unrotated parent.
			float xBeforeAttach = X;
			float yBeforeAttach = Y;
			float zBeforeAttach = Z;

			// The entity may have set the absolute positions,
			// so we want to force them to 0.
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			// AttachTo with true keeps each child's absolute position and derives its relative
			// offset from it. With the parent at the origin, that offset equals the child's
			// position: a child at X 3 gets relative X 3.
			Level1.AddToManagers(layerToAddTo);
			
			Level1.MoneyReward = 50;

			Level1.ScoreValue = 0;
			// Only a child without a parent is attached, so one that already has a parent keeps
			// it.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			
			Level2.MoneyReward = 20;

			Level2.ScoreValue = 5000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			
			Level3.MoneyReward = 15;

			Level3.ScoreValue = 8000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			
			Level4.MoneyReward = 10;

			Level4.ScoreValue = 12000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			
			Level5.MoneyReward = 5;

			Level5.ScoreValue = 16500;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			// Restoring afterwards carries the attached children along, so the child with relative
			// X 3 ends up at the room's X plus 3.
			X = xBeforeAttach; 
			Y = yBeforeAttach; 
			Z = zBeforeAttach; 
			RotationX = rotationXBeforeAttach; 
			RotationY = rotationYBeforeAttach; 
			RotationZ = rotationZBeforeAttach; 

		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Brings the absolute positions of this room and its children up to date before the
			// SpriteManager stops updating them automatically.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			// Children are converted after the parent, each list front to back.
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
            // Written on every call, even when static content is already loaded.
            ContentManagerName = contentManagerName;


            // The body runs once until UnloadStaticContent clears this flag.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload hook is registered once per load cycle, and never on the global
                    // content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_S_6StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register the hook and run
            // CustomLoadStaticContent again.
            IsStaticContentLoaded = false;

            #region Loaded Entities
            #endregion

            if (mHasRegisteredUnload)
            {
                mHasRegisteredUnload = false;
            }
            #region SetToNull
            #endregion
        }
        
        private object GetMember(string memberName)
        {
            // No member names are handled, so this returns null for every name.
            switch(memberName)
            {
            }
            return null;
        }
        
        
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
        /// These statics belong to this class alone; each room class keeps its own load state. The
        /// lock covers only the unload registration.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
    }
}
