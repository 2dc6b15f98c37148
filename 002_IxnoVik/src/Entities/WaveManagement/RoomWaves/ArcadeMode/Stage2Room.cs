/*
 * A room that holds five ScoreLevel children with ScoreValue thresholds rising from 10500 to
 * 70000, and adds nothing to its destroy or defend lists. InitializeEntity creates the wave, score
 * level and target lists, builds the five levels without adding them to managers, and fills
 * ScoreLevels before the base initializes. AddToManagersBottomUp later adds each level to the
 * managers, sets its ScoreValue again and attaches it while the room sits at the origin with zero
 * rotation. Activity, Destroy and ConvertToManuallyUpdated pass each call on to every child list.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode
{
	public class Stage2Room : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		#region Variables
		/// <summary>
		/// Kept as fields so PostInitialize and AddToManagersBottomUp can reach each level by name;
		/// the same objects are the ScoreLevels entries.
		/// </summary>
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;

		/// <summary>
		/// Both accessors go to BaseRoomWaves.ContentManagerName, so a write here changes the name
		/// the base class sees.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return BaseRoomWaves.ContentManagerName; }
			set { BaseRoomWaves.ContentManagerName = value; }
		}


		#endregion

		#region Events

		#endregion

		#region Methods

		#region Initialize Methods

		public Stage2Room(string contentManagerName) :
			this(contentManagerName, true)
		{


		}

		public Stage2Room(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;

		protected override void InitializeEntity(bool addToManagers)
		{

			LoadStaticContent(ContentManagerName);


			// The lists are created before the Add calls below and before base.InitializeEntity,
			// which would otherwise meet null lists.
			this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();


			this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Created with addToManagers false; they join the managers only in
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

			this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

			this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			// Added in ascending order, so index 0 holds the lowest threshold (10500) and index 4
			// the highest (70000).
			this.ScoreLevels.Add(Level1);
			this.ScoreLevels.Add(Level2);
			this.ScoreLevels.Add(Level3);
			this.ScoreLevels.Add(Level4);
			this.ScoreLevels.Add(Level5);




			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers(Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}

		#endregion

		#region Activity Methods

		public override void Activity()
		{
			base.Activity();


			// Walking backwards and checking the bound covers children that remove list entries
			// during Activity: with Count 5, if item 4 removes two entries, Count drops to 3 and
			// index 3 is skipped instead of throwing.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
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

			CustomActivity();
		}

		#endregion

		#region Destroy Methods

		public override void Destroy()
		{
			base.Destroy();

			// Going from the end means that if an element's Destroy removes it from the list, the
			// indices still to visit are not shifted.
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
			this.RoomName = "Stage2Room";
			this.BackgroundName = "Stage2Room";
			// The camera range is 26 units wide (-13 to 13) and 24 high (-36 to -12).
			this.CameraMinimumX = -13F;
			this.CameraMinimumY = -36F;
			this.CameraMaximumX = 13F;
			this.CameraMaximumY = -12F;
			this.TimeBeforeExitAvailable = 300F;
			this.CountDown = 0F;
			this.UnlockedItem = "";
			this.HasLight = false;
			// The same thresholds are set again in AddToManagersBottomUp, so both places must
			// change together.
			this.Level1.ScoreValue = (int) 10500;
			this.Level2.ScoreValue = (int) 28000;
			this.Level3.ScoreValue = (int) 45500;
			this.Level4.ScoreValue = (int) 59500;
			this.Level5.ScoreValue = (int) 70000;

		}
		public override void AddToManagersBottomUp(Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			// With the room at the origin and unrotated, AttachTo with true turns each level's
			// current world position into its relative position unchanged.
			this.X = 0.0F;
			this.Y = 0.0F;
			this.Z = 0.0F;
			this.RotationX = 0.0F;
			this.RotationY = 0.0F;
			this.RotationZ = 0.0F;
			this.Level1.AddToManagers(layerToAddTo);
			this.Level1.ScoreValue = (int) 10500;
			// A level that already has a parent is left where it is.
			if (Level1.Parent == null)
			{
				this.Level1.AttachTo(this, true);
			}
			this.Level2.AddToManagers(layerToAddTo);
			this.Level2.ScoreValue = (int) 28000;
			if (Level2.Parent == null)
			{
				this.Level2.AttachTo(this, true);
			}
			this.Level3.AddToManagers(layerToAddTo);
			this.Level3.ScoreValue = (int) 45500;
			if (Level3.Parent == null)
			{
				this.Level3.AttachTo(this, true);
			}
			this.Level4.AddToManagers(layerToAddTo);
			this.Level4.ScoreValue = (int) 59500;
			if (Level4.Parent == null)
			{
				this.Level4.AttachTo(this, true);
			}
			this.Level5.AddToManagers(layerToAddTo);
			this.Level5.ScoreValue = (int) 70000;
			if (Level5.Parent == null)
			{
				this.Level5.AttachTo(this, true);
			}
			// Restoring the room's transform after attaching moves the levels with it, since their
			// positions are now relative to the room.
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
			// Dependencies are updated before the room and then each child list are taken out of
			// automatic updating.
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
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					// Registration skips the global content manager and happens at most once until
					// UnloadStaticContent resets the flag.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage2RoomStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);


			} // if (!IsStaticContentLoaded)
		} // LoadStaticContent
		public static void UnloadStaticContent()
		{
			// Clearing both flags makes the next LoadStaticContent repeat its full path.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;


		} // UnloadStaticContent
		private static bool IsStaticContentLoaded = false;
		/// <summary>
		/// With no cases, any member name returns null.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
		#endregion

		#region Extra Methods
		/// <summary>
		/// Called at the end of AddToManagers, Activity, Destroy and LoadStaticContent; each body
		/// is empty, so those calls add no behavior.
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
		#endregion
	}
}
