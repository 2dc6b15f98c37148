/*
 * Sets up one room's waves: five score levels plus a single object to defend, with camera limits,
 * exit timer and per-level rewards assigned in PostInitialize. InitializeEntity creates the
 * children outside the managers and fills the lists. AddToManagersBottomUp then adds them to the
 * layer and attaches them to the room while its transform is zeroed. Activity ticks score levels
 * and both object lists each frame, while Destroy and ConvertToManuallyUpdated also cover the
 * waves. Class-wide static flags make content loading and unload registration happen once per load
 * cycle.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using FlatRedBall.Input;
using IxnoVik.Entities.WaveManagement;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	public class Room7 : BaseRoomWaves, IDestroyable
	{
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
		/// Static, so shared by every Room7 instance. The lock guards registering the unload
		/// callback.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		/// <summary>
		/// Score tiers created in InitializeEntity. Their rewards are set in PostInitialize and
		/// repeated in AddToManagersBottomUp.
		/// </summary>
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;
		/// <summary>
		/// The one entry InitializeEntity puts in ObjectToDefendList. ObjectToDestroyList stays
		/// empty here.
		/// </summary>
		DestructibleObjectPointer Fred;
		/// <summary>
		/// Forwards to the static name on BaseRoomWaves, so a set here changes the value for every
		/// room that forwards to it.
		/// </summary>
		public static new string ContentManagerName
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
		/// <summary>
		/// Defaults to adding the room to the managers.
		/// </summary>
		public Room7(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		public Room7(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content loads before children are made. Passing false keeps every child out
			// of the managers until AddToManagersBottomUp adds it.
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
			
			mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			// Fred is built like the levels, outside the managers, and is later attached in
			// AddToManagersBottomUp.
			Fred = new DestructibleObjectPointer(ContentManagerName, false);
			Fred.Name = "Fred";
			
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			ObjectToDefendList.Add(Fred);
			// Runs after all lists are filled, so the base sees the room's children.
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// Runs only once the base has put the room in the managers.
			CustomInitialize();
		}
		public override void Activity()
		{
			base.Activity();
			// Backward loop with a bounds recheck, because an item's Activity may remove entries.
			// If Fred's Activity removed it from a one-item list, the count becomes 0 and nothing
			// is indexed out of range.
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
		public override void Destroy()
		{
			base.Destroy();
			// Reverse order keeps later indices valid when a Destroy call removes its own item.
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
			this.RoomName = "Room7";
			this.BackgroundName = "Room4";
			// Keeps the camera to X from -14 to 15 and Y from -32 to -18.
			this.CameraMinimumX = -14f;
			this.CameraMinimumY = -32f;
			this.CameraMaximumX = 15f;
			this.CameraMaximumY = -18f;
			this.TimeBeforeExitAvailable = 115f;
			this.CountDown = 0f;
			this.UnlockedItem = "";
			this.HasLight = false;
			// Score thresholds are 0, 4000, 5000, 6000 and 6500. Money drops from 50 to 5, with
			// Level3 and Level4 both paying 15.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 4000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 5000;
			Level4.MoneyReward = 15;
			Level4.ScoreValue = 6000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 6500;
		}
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The room's transform is saved and zeroed so that AttachTo with true records each
			// child's current position as its offset from an untransformed parent. The saved
			// values are restored at the end.
			float oldRotationXFor3dCursorAttachment = RotationX;
			float oldRotationYFor3dCursorAttachment = RotationY;
			float oldRotationZFor3dCursorAttachment = RotationZ;
			float oldXForCursorAttachment = X;
			float oldYForCursorAttachment = Y;
			float oldZForCursorAttachment = Z;
			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// A child that already has a parent is left attached where it is.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 4000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 5000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 15;
			Level4.ScoreValue = 6000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 6500;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			// Fred gets no reward values. It is only added to the layer and attached like the
			// levels.
			Fred.AddToManagers(layerToAddTo);
			if (Fred.Parent == null)
			{
				Fred.AttachTo(this, true);
			}
			this.X = oldXForCursorAttachment;
			this.Y = oldYForCursorAttachment;
			this.Z = oldZForCursorAttachment;
			this.RotationX = oldRotationXFor3dCursorAttachment;
			this.RotationY = oldRotationYFor3dCursorAttachment;
			this.RotationZ = oldRotationZFor3dCursorAttachment;
		}
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Updates dependencies first, so the positions that manual updating freezes are
			// current.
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
			ContentManagerName = contentManagerName;
			// The flag is set before the lock, so later calls skip loading until the unload
			// callback resets it. Registration happens once, and not for the global content
			// manager.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room7StaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}
		public static void UnloadStaticContent()
		{
			// Called by the content manager on unload. Clearing both flags lets the next load run
			// and register again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
		/// <summary>
		/// Returns null whatever name is passed.
		/// </summary>
		private Object GetMember(string memberName)
		{
			return null;
		}
	}
}
