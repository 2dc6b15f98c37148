/*
 * Sets up one stage-one room with five ScoreLevel children and two DestructibleObjectPointer
 * children, Room6_1 and Room6_2, which go into the destroy list. The defend list stays empty.
 * InitializeEntity builds all children and lists before the base call, PostInitialize sets the
 * room values, and AddToManagersBottomUp registers and attaches every child at a neutral pose.
 * Activity reaches the score levels and both object lists, while Destroy and
 * ConvertToManuallyUpdated also include Waves. Load and unload flags belong to this class, but the
 * content manager name is stored on BaseRoomWaves.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math;

using IxnoVik.Entities.WaveManagement;
using IxnoVik.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	/// <summary>
	/// The seven child fields mirror entries in ScoreLevels and ObjectToDestroyList, so both named
	/// access and list loops reach them.
	/// </summary>
	public class Room6 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		/// <summary>
		/// These two pointers are the only objects this room puts in ObjectToDestroyList.
		/// </summary>
		private DestructibleObjectPointer Room6_1;
		private DestructibleObjectPointer Room6_2;

		/// <summary>
		/// This runs at the end of AddToManagers, after the base setup. Its body is empty.
		/// </summary>
		private void CustomInitialize()
		{
			


		}

		/// <summary>
		/// This runs after all child Activity calls each frame.
		/// </summary>
		private void CustomActivity()
		{
			


		}

		/// <summary>
		/// This runs after every child list has been destroyed.
		/// </summary>
		private void CustomDestroy()
		{
			


		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

		/// <summary>
		/// This forwards to the static name on BaseRoomWaves, so a write here is visible to every
		/// class that forwards the same way.
		/// </summary>
		public static string ContentManagerName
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
        public Room6(string contentManagerName)
            : this(contentManagerName, true)
        {

        }

        public Room6(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // This is assigned after the base constructor, so it holds this argument once
            // construction returns.
            ContentManagerName = contentManagerName;
        }

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Each child is created with false, so it is not registered until
			// AddToManagersBottomUp.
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
			// Both pointers are built unregistered and then added to ObjectToDestroyList below.
			Room6_1 = new DestructibleObjectPointer(ContentManagerName, false);
			Room6_1.Name = "Room6_1";
			Room6_2 = new DestructibleObjectPointer(ContentManagerName, false);
			Room6_2.Name = "Room6_2";
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			ObjectToDestroyList.Add(Room6_1);
			ObjectToDestroyList.Add(Room6_2);



			// The base call comes last, after every child and list exists.
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers(Layer layerToAddTo)
		{
			// The layer is stored first, so base setup and CustomInitialize can use it.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		public override void Activity()
		{
			base.Activity();
			// In reverse order with a bounds check, a call that shrinks the list is handled. With
			// Count 7, if i=6 removes three entries, i=5 and i=4 are skipped and i=3 runs.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// Activity calls may destroy the object, which may 
					// cause the ScoreLevels list to change.
					ScoreLevels[i].Activity();
				}
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					// Activity calls may destroy the object, which may 
					// cause the ObjectToDestroyList list to change.
					ObjectToDestroyList[i].Activity();
				}
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					// Activity calls may destroy the object, which may 
					// cause the ObjectToDefendList list to change.
					ObjectToDefendList[i].Activity();
				}
			}
			


			CustomActivity();
		}
 		
		public override void Destroy()
		{
			// The base is destroyed before the children. Reverse loops keep the remaining indices
			// valid if a child drops out of its list.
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

		public override void PostInitialize()
		{
			base.PostInitialize();
			// BackgroundName is "Room5", not this room's own name.
			RoomName = "Room6";
			BackgroundName = "Room5";
			// The camera may move across 16 units in X and 11 in Y.
			CameraMinimumX = -8f;
			CameraMinimumY = -30f;
			CameraMaximumX = 8f;
			CameraMaximumY = -19f;
			// TimeBeforeExitAvailable is 125 and CountDown is 115, so CountDown is 10 less.
			TimeBeforeExitAvailable = 125f;
			CountDown = 115f;
			UnlockedItem = "";
			HasLight = false;
			// These pairs are repeated in AddToManagersBottomUp, so any edit must go in both
			// places.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 1000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 2500;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 3500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 4000;
		}

		public override void AddToManagersBottomUp(Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The pose is saved and zeroed so that attaching with true computes child offsets
			// against an unrotated parent at the origin.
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
			this.Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// A child that already has a parent is left attached to it.
			if (this.Level1.Parent == null)
			{
				this.Level1.AttachTo(this, true);
			}
			this.Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 1000;
			if (this.Level2.Parent == null)
			{
				this.Level2.AttachTo(this, true);
			}
			this.Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 2500;
			if (this.Level3.Parent == null)
			{
				this.Level3.AttachTo(this, true);
			}
			this.Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 3500;
			if (this.Level4.Parent == null)
			{
				this.Level4.AttachTo(this, true);
			}
			this.Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 4000;
			if (this.Level5.Parent == null)
			{
				this.Level5.AttachTo(this, true);
			}
			// The destroy targets are registered and attached like the score levels, but no reward
			// or score values are set on them.
			this.Room6_1.AddToManagers(layerToAddTo);
			if (this.Room6_1.Parent == null)
			{
				this.Room6_1.AttachTo(this, true);
			}
			this.Room6_2.AddToManagers(layerToAddTo);
			if (this.Room6_2.Parent == null)
			{
				this.Room6_2.AttachTo(this, true);
			}
			// The saved pose is restored, and attached children move with the room.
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
			// Dependencies are brought up to date before conversion, so the positions are final.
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
            ContentManagerName = contentManagerName;
            // The flag is set before the lock, so a repeat call after the first skips the load
            // entirely.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload hook is only registered for a non-global content manager, and
                    // only once until unload resets the flag.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room6StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Resetting both flags lets a later LoadStaticContent load again and re-register the
            // hook.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            // There are no cases, so every member name returns null.
            switch(memberName)
            {

            }
            return null; 
        }

        /// <summary>
        /// Each room class keeps its own copies of these statics.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

    }
}
