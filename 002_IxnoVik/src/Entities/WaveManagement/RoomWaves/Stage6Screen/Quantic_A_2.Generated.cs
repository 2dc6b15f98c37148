/*
 * Sets up a room with five score-level children plus two destructible pointers in its list of
 * objects to destroy; its wave and defend lists start empty. InitializeEntity builds the children
 * without registering them and adds them to the lists. AddToManagersBottomUp later adds each child
 * to the managers on the given layer and attaches it to the room. PostInitialize writes the room
 * settings and each level's money reward and score value. Activity, Destroy and
 * ConvertToManuallyUpdated pass through the lists after the base call. Static load state is per
 * type and is reset by an unload callback registered once.
 */
using EasyPak;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Content;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik;
using System;
using System.Linq;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public partial class Quantic_A_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		
		/// <summary>
		/// The five levels are also held in ScoreLevels. These fields let PostInitialize and
		/// AddToManagersBottomUp set each one directly.
		/// </summary>
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		/// <summary>
		/// Both pointers are placed in ObjectToDestroyList and are attached to the room in the same
		/// way as the levels.
		/// </summary>
		private DestructibleObjectPointer Generator1;
		private DestructibleObjectPointer Generator2;

		public static new string ContentManagerName
		{
			get
			{
				// Returns the static stored on BaseRoomWaves, which is shared by every type that
				// forwards to it.
				return BaseRoomWaves.ContentManagerName;
			}
			set
			{
				// Assigning here changes the name that every forwarding room-wave type reads.
				BaseRoomWaves.ContentManagerName = value;
			}
		}
		/// <summary>
		/// Lock guarding the one-time registration of the unload callback.
		/// </summary>
		static object mLockObject = new object();
		/// <summary>
		/// Set after the unload callback is registered, and cleared by UnloadStaticContent.
		/// </summary>
		static bool mHasRegisteredUnload = false;
		/// <summary>
		/// Stops repeated loading until UnloadStaticContent clears it.
		/// </summary>
		static bool IsStaticContentLoaded = false;
		// This constructor accepts the content manager name so
		// that main menu screen specific screen can load their own unique content.
		public Quantic_A_2(string contentManagerName) : 
			this(contentManagerName, addToManagers: true)
		{
		}
		public Quantic_A_2(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			// Runs after the base constructor and stores the name in the shared static.
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			// Loads static content before any child is created from ContentManagerName.
			LoadStaticContent(ContentManagerName);
			this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Children are built with addToManagers false, so nothing is registered yet;
			// AddToManagersBottomUp adds them once the layer is known. Each Name matches its
			// field.
			this.Level1 = new ScoreLevel(ContentManagerName, false);
			this.Level1.Name = "Level1";
			this.Level2 = new ScoreLevel(ContentManagerName, false);
			this.Level2.Name = "Level2";
			this.Level3 = new ScoreLevel(ContentManagerName, false);
			this.Level3.Name = "Level3";
			this.Level4 = new ScoreLevel(ContentManagerName, false);
			this.Level4.Name = "Level4";
			this.Level5 = new ScoreLevel(ContentManagerName, false);
			this.Level5.Name = "Level5";
			this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			
			this.Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
			this.Generator1.Name = "Generator1";
			this.Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
			this.Generator2.Name = "Generator2";
			// The defend list is created but receives no entries in this room.
			this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			// The children join their lists before base.InitializeEntity runs, so the loops in
			// Activity, Destroy and ConvertToManuallyUpdated reach them through the lists.
			this.ScoreLevels.Add(Level1);
			this.ScoreLevels.Add(Level2);
			this.ScoreLevels.Add(Level3);
			this.ScoreLevels.Add(Level4);
			this.ScoreLevels.Add(Level5);
			this.ObjectToDestroyList.Add(Generator1);
			this.ObjectToDestroyList.Add(Generator2);
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// The layer is recorded before base registration, and CustomInitialize runs after it.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		public override void Activity()
		{
			base.Activity();
			// Reverse walk with a bounds re-check, so a child that shortens the list during its
			// Activity does not cause an out-of-range read. Example: with Count 5, if item 4
			// removes three items, i=3 and i=2 are skipped and items 1 and 0 still run.
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < this.ScoreLevels.Count)
				{
					// If the list is shortened this could cause an exception
					this.ScoreLevels[i].Activity();
				}
			}
			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDestroyList.Count)
				{
					// If the list is shortened this could cause an exception
					this.ObjectToDestroyList[i].Activity();
				}
			}
			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDefendList.Count)
				{
					// If the list is shortened this could cause an exception
					this.ObjectToDefendList[i].Activity();
				}
			}
			// After all entities are activity'd, activity the Screen.  This
			// way, screen activity logic can override logic in the object.
			
			
			CustomActivity();
		}
		public override void Destroy()
		{
			// Levels and generators are reached through their lists, so Destroy covers them
			// without using the fields. Lists are walked from the end, and CustomDestroy runs
			// last.
			base.Destroy();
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
            // The same money and score values are also written in AddToManagersBottomUp, and
            // whichever call runs later decides them; a change must be made in both places to
            // hold.
            RoomName = "Quantic_A_2";
            BackgroundName = "Quantic_Tetro";
            CameraMinimumX = -20f;
            CameraMinimumY = -42f;
            CameraMaximumX = 20f;
            CameraMaximumY = -16f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 160f;
            UnlockedItem = "";
            HasLight = false;
            // From Level1 to Level5 the score values rise 0, 6500, 10000, 13000, 16000 while the
            // money rewards fall 50, 20, 15, 10, 5.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 6500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 10000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 13000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16000;
		}
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// With the room at the origin and unrotated, attaching with relative values turned on
			// gives each child relative values equal to its absolute ones. Restoring the old
			// transform afterwards then carries every child along with the room.
			base.AddToManagersBottomUp(layerToAddTo);
			// We want attached Objects to not be factored by the Screen's position or 
			// orientation, so we set the values to 0, then manually move the attached 
			// Objects
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			// Each child is added to the layer, given its values, and attached only if it has no
			// parent yet, so an existing attachment is kept.
			this.Level1.AddToManagers(layerToAddTo);
			this.Level1.MoneyReward = 50;
			this.Level1.ScoreValue = 0;
			if (Level1.Parent == null)
			{
				this.Level1.AttachTo(this, true);
			}
			this.Level2.AddToManagers(layerToAddTo);
			this.Level2.MoneyReward = 20;
			this.Level2.ScoreValue = 6500;
			if (Level2.Parent == null)
			{
				this.Level2.AttachTo(this, true);
			}
			this.Level3.AddToManagers(layerToAddTo);
			this.Level3.MoneyReward = 15;
			this.Level3.ScoreValue = 10000;
			if (Level3.Parent == null)
			{
				this.Level3.AttachTo(this, true);
			}
			this.Level4.AddToManagers(layerToAddTo);
			this.Level4.MoneyReward = 10;
			this.Level4.ScoreValue = 13000;
			if (Level4.Parent == null)
			{
				this.Level4.AttachTo(this, true);
			}
			this.Level5.AddToManagers(layerToAddTo);
			this.Level5.MoneyReward = 5;
			this.Level5.ScoreValue = 16000;
			if (Level5.Parent == null)
			{
				this.Level5.AttachTo(this, true);
			}
			// The generators receive no values here; they are only added and attached.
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
			// Restoring position and rotation after attaching moves all attached children with the
			// room.
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are updated before SpriteManager stops updating this object, so the
			// frozen transform is current. The children are then converted in list order.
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
			// The name is stored on every call, even when loading is skipped.
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				{
					// Checked outside and inside the lock so the callback is registered at most
					// once between unloads. No callback is registered for the global content
					// manager.
					if (!mHasRegisteredUnload &&
						(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager))
					{
						lock (mLockObject)
						{
							if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
							{
								// This key is specific to this type, so it does not collide with
								// other room types registering on the same content manager.
								FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_A_2StaticUnload", UnloadStaticContent);
								mHasRegisteredUnload = true;
							}
						}
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}
		public static void UnloadStaticContent()
		{
			// Resetting both flags makes the next load run fully and register the callback again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
		object GetMember(string memberName)
		{
			// No member names are mapped, so every name returns null.
			switch(memberName)
			{
			}
			return null;
		}
		#region Extra Methods
		/// <summary>
		/// Empty hooks called from AddToManagers, Activity, Destroy and the first static load.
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
		private static void CustomLoadStaticContent (string contentManagerName)
		{
		}
		#endregion
	}
}
