/*
 * Sets up one room for the wave system on top of BaseRoomWaves: five score tiers with money
 * rewards and score thresholds, camera bounds, exit timing and background. InitializeEntity loads
 * static content, builds the lists and the five ScoreLevel objects, and only then hands off to the
 * base initialization. PostInitialize and AddToManagersBottomUp both write the same reward and
 * score values to the tiers. Activity, Destroy and ConvertToManuallyUpdated walk the child lists.
 * A static flag, shared by every instance, tracks whether static content is loaded.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
using FlatRedBall.Content;
using FlatRedBall.Math;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement.RoomWaves;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public class Quantic_S_8 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		// This is made global so that static lazy-loaded content can access it.
		public static string ContentManagerName
		{
			// The property reads and writes BaseRoomWaves' static name, so setting it through this
			// class changes it for every class that shares that base.
			get { return BaseRoomWaves.ContentManagerName; }
			set { BaseRoomWaves.ContentManagerName = value; }
		}
		/// <summary>
		/// The five tiers get their values in PostInitialize and again in AddToManagersBottomUp, so
		/// any change must be made in both places.
		/// </summary>
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;

		#endregion

		public Quantic_S_8(string contentManagerName) :
			this(contentManagerName, true)
		{

		}

		public Quantic_S_8(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content is loaded before any child object is constructed.
			LoadStaticContent(ContentManagerName);

			this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Each tier is created with addToManagers false; it is added to the managers and
			// attached later, in AddToManagersBottomUp.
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
			// The order of these adds fixes the ScoreLevels indexes: Level1 is at 0 and Level5 is
			// at 4.
			this.ScoreLevels.Add(Level1);
			this.ScoreLevels.Add(Level2);
			this.ScoreLevels.Add(Level3);
			this.ScoreLevels.Add(Level4);
			this.ScoreLevels.Add(Level5);

			// The base call comes last, so the lists and tiers already exist when it runs.
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// CustomInitialize runs only after this entity and its children have been added to the
			// managers.
			CustomInitialize();
		}

		public override void Activity()
		{
            base.Activity();
			// This for loop is constructed differently than the for loops in the business
			// logic in that it loops through the list in the opposite direction, and it checks
			// the Count property every frame.  This is done because it is possible that a
			// ScoreLevel will be added during activity.
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < this.ScoreLevels.Count)
				{
					this.ScoreLevels[i].Activity();
				}
			}
			// The same backward, bounds-checked walk is used as for ScoreLevels, so the loop stays
			// in range if the list shrinks during the pass.
			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDestroyList.Count)
				{
					this.ObjectToDestroyList[i].Activity();
				}
			}
			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDefendList.Count)
				{
					this.ObjectToDefendList[i].Activity();
				}
			}
			CustomActivity();
		}

		public override void Destroy()
		{
            base.Destroy();
            // Walking backwards keeps the remaining indexes valid if Destroy removes the item from
            // its list.
            for (int i = this.Waves.Count - 1; i > -1; i--)
			{
				this.Waves[i].Destroy();
			}
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				this.ScoreLevels[i].Destroy();
			}
			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				this.ObjectToDestroyList[i].Destroy();
			}
			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				this.ObjectToDefendList[i].Destroy();
			}
			CustomDestroy();
		}

		public override void PostInitialize()
		{
			base.PostInitialize();
			RoomName = "Quantic_S_8";
			BackgroundName = "Quantic_Square";
			// The camera is held to X from -8 to 8 (16 units wide) and Y from -35 to -14 (21 units
			// tall).
			CameraMinimumX = -8f;
			CameraMinimumY = -35f;
			CameraMaximumX = 8f;
			CameraMaximumY = -14f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = false;
			// ScoreValue rises 0, 13000, 20000, 26000, 30000 across the tiers while MoneyReward
			// falls 50, 20, 15, 10, 5.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 13000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 20000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 26000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 30000;
		}

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Position and rotation are saved and zeroed so that AttachTo with true computes each
			// tier's relative values against a parent at the origin with no rotation; the saved
			// values are restored afterwards.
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
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// The null check keeps a tier that already has a parent from being attached again.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 13000;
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
			Level4.ScoreValue = 26000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 30000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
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
			// Dependencies are brought up to date before automatic updating stops, so absolute
			// positions stay current after the conversion.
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
		
        /// <summary>
        /// The switch has only a default branch, so every member name returns null.
        /// </summary>
        object GetMember(string memberName)
		{
			switch(memberName)
			{
				default:
					return null;
			}
		}
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		
		private static bool IsStaticContentLoaded = false;
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;

			// The flag is set before the registration, so a later call with any name does nothing
			// until UnloadStaticContent clears it.
			if (!IsStaticContentLoaded)
			{
                IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					// No unload method is registered when the name is the global content manager.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						// When this content manager unloads, UnloadStaticContent runs and resets
						// both flags, so the next LoadStaticContent registers the method again.
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_8StaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;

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
	}
}
