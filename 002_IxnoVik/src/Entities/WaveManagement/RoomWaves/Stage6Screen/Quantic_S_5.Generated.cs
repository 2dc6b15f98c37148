/*
 * Sets up one room's wave data: five ScoreLevel tiers, each with a money reward and a score
 * threshold, plus camera bounds and other room settings. InitializeEntity creates the child lists
 * and the tiers before handing off to the base class. AddToManagersBottomUp adds the tiers to the
 * layer and attaches them, and AddToManagers then runs CustomInitialize. Activity, Destroy and
 * ConvertToManuallyUpdated pass each call on to every child list. Static content is loaded through
 * a shared flag, which UnloadStaticContent resets through a callback registered with the content
 * manager.
 */
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Utilities;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Media;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public partial class Quantic_S_5 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		// This is made static so that static lazy-loaded content can access it.
		public static new string ContentManagerName
		{
			get
			{
				// The getter and setter use the BaseRoomWaves static, so changing the name here
				// changes it for every type that reads the base property.
				return BaseRoomWaves.ContentManagerName;
			}
			set
			{
				BaseRoomWaves.ContentManagerName = value;
			}
		}
		#region Fields

		/// <summary>
		/// The tiers are kept in fields so that PostInitialize and AddToManagersBottomUp can set
		/// their values. InitializeEntity also adds them to ScoreLevels in order, Level1 to Level5.
		/// </summary>
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;

		#endregion

		public Quantic_S_5(string contentManagerName)
			: this(contentManagerName, true)
		{
		}

		public Quantic_S_5(string contentManagerName, bool addToManagers)
			: base(contentManagerName, addToManagers)
		{
			// Writes the shared static name, so the most recently constructed instance decides the
			// name that later static loads use.
			ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{
			// Loads only while IsStaticContentLoaded is false, and UnloadStaticContent sets it
			// back to false.
			LoadStaticContent(ContentManagerName);
			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// The tiers are created with addToManagers false. AddToManagersBottomUp adds them to
			// the container's layer later.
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

			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);

			// Runs last, after the lists and the five tiers exist.
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		public override void Activity()
		{
			base.Activity();
			// The loop walks backwards and checks each index against the current count. If
			// ScoreLevels[4].Activity removes two entries, the count drops to 3, so i = 3 fails
			// the check and is skipped instead of going out of range.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// Clamp the value in case Activity destroys any Entities
					ScoreLevels[i].Activity();
				}
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					// Clamp the value in case Activity destroys any Entities
					ObjectToDestroyList[i].Activity();
				}
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					// Clamp the value in case Activity destroys any Entities
					ObjectToDefendList[i].Activity();
				}
			}
			CustomActivity();
		}

		public override void Destroy()
		{
			base.Destroy();
			// Going from the last item to the first keeps the lower indices valid if each Destroy
			// call removes its own item from the list.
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
			RoomName = "Quantic_S_5";
			BackgroundName = "Quantic_Cross";
			// The camera stays within X from -12 to 12 and Y from -40 to -8.
			CameraMinimumX = -12f;
			CameraMinimumY = -40f;
			CameraMaximumX = 12f;
			CameraMaximumY = -8f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = "Supply_Repair_Kit";
			HasLight = false;
			// Money reward falls as the score threshold rises: 50 at 0, 20 at 8000, 15 at 12000,
			// 10 at 16500 and 5 at 20000. AddToManagersBottomUp assigns the same values again.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 8000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 12000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 16500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 20000;
		}
		
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The entity's position and rotation are saved and set to zero so that AttachTo(this,
			// true) works out each tier's relative offset against an unmoved, unrotated parent.
			// They are restored at the end of the method.
			float oldX = this.RotationX;
			float oldY = this.RotationY;
			float oldZ = this.RotationZ;
			float oldXPosition = this.X;
			float oldYPosition = this.Y;
			float oldZPosition = this.Z;
			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// A tier is attached only if it has no parent, so a tier that already has a parent
			// keeps it.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 8000;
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
			Level4.ScoreValue = 16500;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 20000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			this.X = oldXPosition;
			this.Y = oldYPosition;
			this.Z = oldZPosition;
			this.RotationX = oldX;
			this.RotationY = oldY;
			this.RotationZ = oldZ;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are updated before the switch to manual updating, so the world
			// positions stored with the entity are current.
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
		#region StaticContent
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The flag is set before the lock is taken, and the body runs once per load and unload
			// cycle.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				bool registerUnload = false;
				lock (mLockObject)
				{
					// Registration is skipped for the global content manager and when it was
					// already done. UnloadStaticContent clears both flags, so the next load
					// registers the callback again.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_5StaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_5StaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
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
		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;
		static bool IsStaticContentLoaded = false;
		#endregion
		
		#region Private Methods

		/// <summary>
		/// The switch has no cases, so this method returns null for every member name.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}

		#endregion
	}
}
