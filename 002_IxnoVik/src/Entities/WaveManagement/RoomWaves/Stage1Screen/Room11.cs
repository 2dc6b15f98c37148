/*
 * Sets up one room's waves: five score levels with money and score rewards, plus camera limits,
 * exit timer and unlocked item, all assigned in PostInitialize. InitializeEntity builds the lists
 * and the score levels without adding them to managers. AddToManagersBottomUp later adds each
 * level to the layer and attaches it to the room. Activity, Destroy and ConvertToManuallyUpdated
 * then walk the lists, each frame or at teardown. Static content loading is tracked by class-wide
 * flags, which an unload callback on the content manager clears.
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
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities.WaveManagement;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	public class Room11 : BaseRoomWaves, IDestroyable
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
		/// Guards unload registration. These fields are static, so every Room11 instance shares
		/// them.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		/// <summary>
		/// Score tiers are created in InitializeEntity and given their rewards in PostInitialize,
		/// and again in AddToManagersBottomUp.
		/// </summary>
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;
		/// <summary>
		/// Forwards to the static name on BaseRoomWaves, so setting it from any room changes the
		/// value every forwarding room sees.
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
		/// Adds the room to the managers by default.
		/// </summary>
		public Room11(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		public Room11(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content loads before any child is created. Each ScoreLevel is built with
			// false, so it stays out of the managers until AddToManagersBottomUp.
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
			
			// The lists are assigned before these Add calls. base.InitializeEntity runs last, so
			// the children already exist when it runs.
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// CustomInitialize runs only after the base has added the room to the managers.
			CustomInitialize();
		}
		public override void Activity()
		{
			base.Activity();
			// Walks backward and rechecks the index because an item's Activity may shrink the
			// list. With three levels, if index 2 removes two, the count drops to 1, so index 1 is
			// skipped instead of throwing.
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
			// Reverse order keeps the remaining indices valid if a Destroy call removes its item
			// from the list.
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
			this.RoomName = "Room11";
			this.BackgroundName = "Room5";
			// Keeps the camera to X from -8 to 8 and Y from -30 to -19.
			this.CameraMinimumX = -8f;
			this.CameraMinimumY = -30f;
			this.CameraMaximumX = 8f;
			this.CameraMaximumY = -19f;
			this.TimeBeforeExitAvailable = 95f;
			this.CountDown = 0f;
			this.UnlockedItem = "Upgrade_Big_Shoot";
			this.HasLight = false;
			// Level1 pays the largest money reward at a score value of 0. Each later level needs
			// more score and pays less, up to 6500 for Level5.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 2000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 3000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 4500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 6500;
		}
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Position and rotation are saved and zeroed so that AttachTo with true computes each
			// child's relative offset against an untransformed parent. They are restored at the
			// end.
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
			// Only a level with no parent yet is attached to the room, so an existing attachment
			// is kept.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 2000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 3000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 4500;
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
			// Dependencies are brought up to date first, so the positions frozen by manual
			// updating are current.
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
			// The flag is set before the lock, so repeat calls skip loading until
			// UnloadStaticContent clears it. The unload hook is registered once, and never for the
			// global content manager.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room11StaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}
		public static void UnloadStaticContent()
		{
			// Runs when the content manager unloads. Clearing both flags makes the next
			// LoadStaticContent load and register again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
		/// <summary>
		/// Returns null for every member name.
		/// </summary>
		private Object GetMember(string memberName)
		{
			return null;
		}
	}
}
