/*
 * Sets up the Ice_A_1 room as a BaseRoomWaves with five ScoreLevel children and two
 * DestructibleObjectPointer children named Generator1 and Generator2. InitializeEntity builds the
 * lists and puts the levels in ScoreLevels and the generators in ObjectToDestroyList;
 * ObjectToDefendList stays empty. PostInitialize writes the room name, camera bounds, a 120
 * countdown and per-level rewards. AddToManagersBottomUp adds each child to the managers and
 * attaches it to the room while the room is held at the origin. Activity and Destroy then walk the
 * lists, and class-level flags track static loading until the content manager's unload callback
 * clears them.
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
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public partial class Ice_A_1 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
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
		/// The tiers and generators are also held in ScoreLevels and ObjectToDestroyList, which is
		/// how the list loops reach them.
		/// </summary>
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;
		DestructibleObjectPointer Generator1;
		DestructibleObjectPointer Generator2;

		public Ice_A_1 (string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public Ice_A_1 (string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// This assignment runs after the base constructor and overwrites the shared static for
			// every room type.
			ContentManagerName = contentManagerName;

		}

		protected override void InitializeEntity (bool addToManagers)
		{
			// This does nothing on repeat calls until UnloadStaticContent resets the loaded flag.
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
			// The generators are built with addToManagers false; AddToManagersBottomUp adds and
			// attaches them later.
			Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator1.Name = "Generator1";
			Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator2.Name = "Generator2";
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			// Both generators sit in ObjectToDestroyList, so Activity, Destroy and
			// ConvertToManuallyUpdated reach them through the list rather than the fields.
			ObjectToDestroyList.Add(Generator1);
			ObjectToDestroyList.Add(Generator2);
			
			// All children exist before the base call runs.
			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);

			// CustomInitialize runs only after everything is in the managers.
			CustomInitialize();
		}


		public override void Activity ()
		{
			base.Activity ();


			// The loop walks backward and rechecks the count. If an Activity call shrinks a list,
			// indices past the new end are skipped instead of throwing.
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < this.ScoreLevels.Count)
				{
					ScoreLevels[i].Activity();
				}
			}

			// With two generators the loop visits index 1 and then index 0; if the first call
			// removes one, the check still guards the second.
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

			RoomName = "Ice_A_1";
			BackgroundName = "Ice_Cross";
			// The camera range spans 26 units across (-13 to 13) and 22 units high (-36 to -14).
			CameraMinimumX = -13f;
			CameraMinimumY = -36f;
			CameraMaximumX = 13f;
			CameraMaximumY = -14f;
			TimeBeforeExitAvailable = 190f;
			// This room sets a countdown of 120, where Jungle_S_5 uses 0; both use 190 before the
			// exit.
			CountDown = 120f;
			UnlockedItem = "";
			HasLight = false;
			// ScoreValue climbs 0, 2500, 4000, 5500, 7000 in steps of 1500 after the first, while
			// MoneyReward drops 50, 20, 15, 10, 5.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 2500;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 4000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 5500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 7000;
			
			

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
			// Only a child without a parent is attached. The room is at the origin with no
			// rotation and changeRelative is true, so the relative offset equals the child's
			// current position.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}

			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 2500;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}

			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 4000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}

			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 5500;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}

			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 7000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}

			// The generators go through the same add-then-attach step but carry no reward values.
			Generator1.AddToManagers(layerToAddTo);
			if (Generator1.Parent == null)
			{
				Generator1.AttachTo(this, true);
			}

			Generator2.AddToManagers(layerToAddTo);
			if (Generator2.Parent == null)
			{
				Generator2.AttachTo(this, true);
			}
			// Restoring the saved transform carries every attached child along to the room's real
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
			// stops.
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
			// This covers both generators, so they also leave automatic updating.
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
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_A_1StaticUnload", UnloadStaticContent);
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
