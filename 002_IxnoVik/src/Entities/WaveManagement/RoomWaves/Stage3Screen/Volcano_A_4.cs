/*
 * A volcano room with a countdown of 150, five ScoreLevel children that pair a ScoreValue
 * threshold with a MoneyReward, and two DestructibleObjectPointer children in ObjectToDestroyList.
 * InitializeEntity creates the lists and all seven children without adding them to managers, and
 * fills the score and destroy lists before the base initializes. AddToManagersBottomUp adds each
 * child to the managers and attaches it while the room is moved to the origin with zero rotation,
 * then restores the room's transform. Activity, Destroy and ConvertToManuallyUpdated pass each
 * call on to every child list, and static content uses the same load and unload flags as the other
 * rooms.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_A_4 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		#region Variables
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		/// <summary>
		/// Targets placed in ObjectToDestroyList; unlike the levels, no value is set on them after
		/// creation.
		/// </summary>
		private DestructibleObjectPointer Generator1;
		private DestructibleObjectPointer Generator2;

		/// <summary>
		/// Both accessors go to BaseRoomWaves.ContentManagerName, so a write here is visible
		/// through the base class.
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

		public Volcano_A_4(string contentManagerName) :
			this(contentManagerName, true)
		{


		}

		public Volcano_A_4(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;

		protected override void InitializeEntity(bool addToManagers)
		{

			LoadStaticContent(ContentManagerName);


			// All lists must exist before the Add calls below and before base.InitializeEntity
			// runs.
			this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();


			this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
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
			// Like the levels, the generators are created outside the managers and added in
			// AddToManagersBottomUp.
			Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator1.Name = "Generator1";
			Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator2.Name = "Generator2";

			this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			this.ScoreLevels.Add(Level1);
			this.ScoreLevels.Add(Level2);
			this.ScoreLevels.Add(Level3);
			this.ScoreLevels.Add(Level4);
			this.ScoreLevels.Add(Level5);
			// Only the destroy list gets entries here; ObjectToDefendList stays empty in this
			// class.
			this.ObjectToDestroyList.Add(Generator1);
			this.ObjectToDestroyList.Add(Generator2);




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


			// The backward walk with a bound check tolerates children that shrink the list: if
			// Count falls from 5 to 3 mid-loop, index 3 is skipped.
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

			// Destroying from the end keeps the remaining indices valid if an element's Destroy
			// removes it from its list.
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
			this.RoomName = "Volcano_A_4";
			// The background name differs from RoomName, so the background is looked up separately
			// from the room.
			this.BackgroundName = "Volcano_Rectangle";
			// The camera range is 40 units wide (-20 to 20) and 30 high (-40 to -10).
			this.CameraMinimumX = -20F;
			this.CameraMinimumY = -40F;
			this.CameraMaximumX = 20F;
			this.CameraMaximumY = -10F;
			// TimeBeforeExitAvailable is 5 less than CountDown (145 against 150).
			this.TimeBeforeExitAvailable = 145F;
			this.CountDown = 150F;
			this.UnlockedItem = "";
			this.HasLight = false;
			// Rewards fall as thresholds rise: Level1 pays 50 at a score of 0, Level5 pays 5 at
			// 9500.
			this.Level1.MoneyReward = 50;
			this.Level1.ScoreValue = (int) 0;
			this.Level2.MoneyReward = 20;
			this.Level2.ScoreValue = (int) 5000;
			this.Level3.MoneyReward = 15;
			this.Level3.ScoreValue = (int) 7000;
			this.Level4.MoneyReward = 10;
			this.Level4.ScoreValue = (int) 8000;
			this.Level5.MoneyReward = 5;
			this.Level5.ScoreValue = (int) 9500;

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
			// Zeroing the room's transform makes AttachTo with true keep each child's current
			// world position as its relative position.
			this.X = 0.0F;
			this.Y = 0.0F;
			this.Z = 0.0F;
			this.RotationX = 0.0F;
			this.RotationY = 0.0F;
			this.RotationZ = 0.0F;
			this.Level1.AddToManagers(layerToAddTo);
			// Reward and threshold are set again here with the same values as PostInitialize, so
			// both places must change together.
			this.Level1.MoneyReward = 50;
			this.Level1.ScoreValue = (int) 0;
			// A child that already has a parent keeps it; only unparented children are attached to
			// the room.
			if (Level1.Parent == null)
			{
				this.Level1.AttachTo(this, true);
			}
			this.Level2.AddToManagers(layerToAddTo);
			this.Level2.MoneyReward = 20;
			this.Level2.ScoreValue = (int) 5000;
			if (Level2.Parent == null)
			{
				this.Level2.AttachTo(this, true);
			}
			this.Level3.AddToManagers(layerToAddTo);
			this.Level3.MoneyReward = 15;
			this.Level3.ScoreValue = (int) 7000;
			if (Level3.Parent == null)
			{
				this.Level3.AttachTo(this, true);
			}
			this.Level4.AddToManagers(layerToAddTo);
			this.Level4.MoneyReward = 10;
			this.Level4.ScoreValue = (int) 8000;
			if (Level4.Parent == null)
			{
				this.Level4.AttachTo(this, true);
			}
			this.Level5.AddToManagers(layerToAddTo);
			this.Level5.MoneyReward = 5;
			this.Level5.ScoreValue = (int) 9500;
			if (Level5.Parent == null)
			{
				this.Level5.AttachTo(this, true);
			}
			// The generators are attached the same way as the levels, while the room is still at
			// the origin.
			this.Generator1.AddToManagers(layerToAddTo);
			if (Generator1.Parent == null)
			{
				this.Generator1.AttachTo(this, true);
			}
			this.Generator2.AddToManagers(layerToAddTo);
			if (Generator2.Parent == null)
			{
				this.Generator2.AttachTo(this, true);
			}
			// Restoring the transform last moves every attached child with the room.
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
			// Dependencies are updated before the room and each of the four child lists stop being
			// updated automatically.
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
					// The global content manager never gets this unload method; any other manager
					// gets it once until UnloadStaticContent resets the flag.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_A_4StaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);


			} // if (!IsStaticContentLoaded)
		} // LoadStaticContent
		public static void UnloadStaticContent()
		{
			// Resetting both flags lets the next LoadStaticContent register and run its custom
			// step again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;


		} // UnloadStaticContent
		private static bool IsStaticContentLoaded = false;
		/// <summary>
		/// With no cases, every member name returns null.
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
		/// These hooks run at the end of AddToManagers, Activity, Destroy and LoadStaticContent;
		/// all are empty here.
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
