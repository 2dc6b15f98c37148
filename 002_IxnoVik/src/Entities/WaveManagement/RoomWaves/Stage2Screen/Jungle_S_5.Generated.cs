/*
 * Sets up the Jungle_S_5 room as a BaseRoomWaves with five ScoreLevel children and fixed room
 * settings. InitializeEntity loads static content and builds the lists and levels. PostInitialize
 * then writes the room name, camera bounds, timers and per-level rewards. AddToManagersBottomUp
 * adds each level to the managers and attaches it to the room. Activity and Destroy walk the
 * shared lists each frame or at teardown. Class-level flags track whether static content is
 * loaded, and an unload callback on the content manager resets them.
 */
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using EasyPak;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
	public partial class Jungle_S_5 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		// This is made global so that static lazy-loaded content can access it.
		public new static string ContentManagerName
		{
			get
			{
				// Reads the static on BaseRoomWaves, so every subclass that forwards this way
				// shares one value.
				return BaseRoomWaves.ContentManagerName;
			}
			set
			{
				BaseRoomWaves.ContentManagerName = value;
			}
		}
		/// <summary>
		/// The five score tiers live both in these fields and in ScoreLevels, so the list loops
		/// reach them too.
		/// </summary>
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;

		public Jungle_S_5 (string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public Jungle_S_5 (string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// This assignment runs after the base constructor and writes the shared static, so the
			// room constructed last sets the name seen by all rooms.
			ContentManagerName = contentManagerName;

		}

		protected override void InitializeEntity (bool addToManagers)
		{
			// After the first call this does nothing until UnloadStaticContent clears the loaded
			// flag.
			LoadStaticContent(ContentManagerName);

			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Levels are built with addToManagers false; AddToManagersBottomUp adds and attaches
			// them later.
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
			
			// List order fixes the tier order: ScoreLevels[0] is Level1 with score 0, and
			// ScoreLevels[4] is Level5 with 18000.
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			
			// Lists and levels are created before the base call, so they already exist while it
			// runs.
			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);

			// CustomInitialize runs only after the base has added everything to the managers.
			CustomInitialize();
		}


		public override void Activity ()
		{
			base.Activity ();


			// The loop walks backward and rechecks the count. If an Activity call shrinks the
			// list, indices past the new end are skipped instead of throwing.
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < this.ScoreLevels.Count)
				{
					ScoreLevels[i].Activity();
				}
			}

			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDestroyList.Count)
				{
					ObjectToDestroyList[i].Activity();
				}
			}

			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDefendList.Count)
				{
					ObjectToDefendList[i].Activity();
				}
			}
			CustomActivity();
		}

		public override void Destroy ()
		{
			base.Destroy ();



			// If a Destroy call removes its item from the list, walking backward keeps the indices
			// still to be visited valid.
			for (int i = this.Waves.Count - 1; i > -1; i--)
			{
				Waves[i].Destroy();
			}

			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				ScoreLevels[i].Destroy();
			}

			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				ObjectToDestroyList[i].Destroy();
			}

			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				ObjectToDefendList[i].Destroy();
			}
			CustomDestroy();
		}


		public override void PostInitialize ()
		{
			base.PostInitialize ();

			RoomName = "Jungle_S_5";
			BackgroundName = "Jungle_Cross";
			// The camera range spans 17 units across (-6 to 11) and 25 units high (-35 to -10).
			CameraMinimumX = -6f;
			CameraMinimumY = -35f;
			CameraMaximumX = 11f;
			CameraMaximumY = -10f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = "Upgrade_Turret";
			HasLight = false;
			// ScoreValue climbs 0, 9000, 12000, 15000, 18000 while MoneyReward drops 50, 20, 15,
			// 10, 5.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 9000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 12000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 15000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 18000;
			
			

		}
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp (layerToAddTo);
			
			// We want the objects behave as if they are free-floating
			// so we back up their position, set it to 0, add to the managers then re-attach. If we don't do this then the attachments
			// are going to be computed incorrectly based off of the owner's default position (such as 80, 100, whatever)
			float oldRotationX = this.RotationX;
			float oldRotationY = this.RotationY;
			float oldRotationZ = this.RotationZ;
			float oldX = this.X;
			float oldY = this.Y;
			float oldZ = this.Z;
			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;
			// Each level gets the same reward and score that PostInitialize writes, set right
			// after it joins the managers.
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// Only a level without a parent is attached. The room sits at the origin here and
			// changeRelative is true, so each level's relative position equals its current
			// position.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}

			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 9000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}

			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 12000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}

			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 15000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}

			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 18000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			// Restoring the saved transform carries the attached levels along to the room's real
			// placement.
			this.X = oldX;
			this.Y = oldY;
			this.Z = oldZ;
			this.RotationX = oldRotationX;
			this.RotationY = oldRotationY;
			this.RotationZ = oldRotationZ;
		}
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are refreshed first, so positions are current before automatic updating
			// stops for the room and its children.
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

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;

		static bool IsStaticContentLoaded = false;
		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					// The callback is registered at most once per load, and never for the global
					// content manager.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_S_5StaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				// No streaming content here, but call the custom methods for any inheriting classes 
				// that might need it.
				CustomLoadStaticContent(contentManagerName);
			}
		}
		public static void UnloadStaticContent ()
		{
			// Clearing both flags lets the next LoadStaticContent call load again and re-register
			// the callback.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
        }

		private object GetMember(string memberName)
		{
			// No names are handled, so every name, null included, yields null.
			switch(memberName)
			{
				default:
				return null;
			}
		}
	}
}
