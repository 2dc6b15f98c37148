/*
 * Sets up one stage-one room as a BaseRoomWaves entity with five ScoreLevel children, empty
 * destroy and defend lists, and fixed room settings. InitializeEntity builds the children and
 * lists, then hands over to the base. PostInitialize writes the room values. AddToManagersBottomUp
 * registers each child and attaches it to the room. Activity passes the frame on to the score
 * levels and both object lists, and Destroy and ConvertToManuallyUpdated also reach Waves. The
 * static-content flags belong to this class, but the content manager name is shared through
 * BaseRoomWaves.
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
	/// ScoreLevels holds the same five ScoreLevel objects as the fields, so the list loops reach
	/// them too.
	/// </summary>
	public class Room13 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		/// <summary>
		/// These direct handles let PostInitialize and AddToManagersBottomUp set each level's
		/// values by name.
		/// </summary>
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;

		/// <summary>
		/// This reads and writes the static name on BaseRoomWaves, so any room class that forwards
		/// the same way sees the change.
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
        public Room13(string contentManagerName)
            : this(contentManagerName, true)
        {

        }

        public Room13(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // This runs after the base constructor returns, so the shared name ends up holding
            // this argument.
            ContentManagerName = contentManagerName;
        }

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Passing false creates each child without registering it, and AddToManagersBottomUp
			// registers it later on the container's layer.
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
			// This room adds no entries to either list, so their loops below do nothing unless
			// other code fills them.
			mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);



			// The base call comes last, after every child and list exists.
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers(Layer layerToAddTo)
		{
			// The layer is stored before the base call, so it is already set for base setup and
			// for CustomInitialize.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		public override void Activity()
		{
			base.Activity();
			// The loop walks backwards and checks the bounds each time. With Count 5, suppose the
			// call at i=4 removes two entries, leaving Count 3. Then i=3 fails the check and is
			// skipped, and i=2 runs normally.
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
			// The base is torn down first, then each child list. Walking from the end keeps the
			// lower indices valid if a child's Destroy removes it from its list.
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
			// The camera range spans 16 units in X (-8 to 8) and 11 units in Y (-30 to -19).
			RoomName = "Room13";
			BackgroundName = "Room1";
			CameraMinimumX = -8f;
			CameraMinimumY = -30f;
			CameraMaximumX = 8f;
			CameraMaximumY = -19f;
			TimeBeforeExitAvailable = 115f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = true;
			// ScoreValue rises and MoneyReward falls from Level1 to Level5. AddToManagersBottomUp
			// writes the same pairs again, so a change must be made in both places.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 2500;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 4000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 5000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 6500;
		}

		public override void AddToManagersBottomUp(Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The room is moved to the origin with no rotation while children attach, so attaching
			// with true records their offsets against a neutral parent.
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
			// A child that already has a parent keeps it.
			if (this.Level1.Parent == null)
			{
				this.Level1.AttachTo(this, true);
			}
			this.Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 2500;
			if (this.Level2.Parent == null)
			{
				this.Level2.AttachTo(this, true);
			}
			this.Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 4000;
			if (this.Level3.Parent == null)
			{
				this.Level3.AttachTo(this, true);
			}
			this.Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 5000;
			if (this.Level4.Parent == null)
			{
				this.Level4.AttachTo(this, true);
			}
			this.Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 6500;
			if (this.Level5.Parent == null)
			{
				this.Level5.AttachTo(this, true);
			}
			// The saved pose is restored afterwards, and the attached children follow it.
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
			// Dependencies are updated before the conversion, so positions are settled first.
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
            // The loaded flag is set before the lock, so a second call that arrives while the
            // first is still running skips the whole block.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Only non-global content managers get the unload hook, and only once until
                    // UnloadStaticContent clears the flag.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room13StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent run the load again and register
            // the hook once more.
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
		/// This runs at the end of AddToManagers. Its body is empty.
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

        /// <summary>
        /// These are per-class statics, separate from the other room classes.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

    }
}
