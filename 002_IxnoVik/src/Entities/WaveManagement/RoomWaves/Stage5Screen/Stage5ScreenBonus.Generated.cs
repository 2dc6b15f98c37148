/*
 * Configures one room-wave type that owns no score levels or destructible pointers of its own. It
 * creates empty lists for waves, score levels, objects to destroy and objects to defend, then sets
 * the room's name, background, camera bounds, timers and light flag in PostInitialize. Activity,
 * Destroy and ConvertToManuallyUpdated each call the base first and then walk the child lists, so
 * anything put in those lists is updated, torn down or frozen with the room. Static load state is
 * tracked per type and reset by an unload callback that is registered once on the named content
 * manager.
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
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik;
using System;
using System.Linq;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public partial class Stage5ScreenBonus : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		// This is made static so that static lazy-loaded content can access it.
		public static new string ContentManagerName
		{
			// Reads the static held on BaseRoomWaves, so every type that forwards here shares a
			// single value instead of keeping its own.
			get
			{
				return BaseRoomWaves.ContentManagerName;
			}
			set
			{
				// Writes through to the base static, so creating an instance with another name
				// changes the name that every forwarding type reads.
				BaseRoomWaves.ContentManagerName = value;
			}
		}
		/// <summary>
		/// Lock guarding the one-time registration of the unload callback in LoadStaticContent.
		/// </summary>
		static object mLockObject = new object();
		/// <summary>
		/// Set once the unload callback is registered on a non-global content manager, and cleared
		/// by UnloadStaticContent so the next load registers again.
		/// </summary>
		static bool mHasRegisteredUnload = false;
		/// <summary>
		/// Makes LoadStaticContent do its work only once, until UnloadStaticContent clears it.
		/// </summary>
		static bool IsStaticContentLoaded = false;
		// This constructor accepts the content manager name so
		// that main menu screen specific screen can load their own unique content.
		public Stage5ScreenBonus(string contentManagerName) : 
			this(contentManagerName, addToManagers: true)
		{
		}
		/// <summary>
		/// The base constructor runs first, and only then is the name stored in the shared static,
		/// so later calls that read ContentManagerName see it.
		/// </summary>
		public Stage5ScreenBonus(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content loads before the lists are built. After the first call, later calls
			// skip the loading because IsStaticContentLoaded stays true.
			LoadStaticContent(ContentManagerName);
			// The lists are created before base.InitializeEntity runs, so they exist whenever this
			// class's methods index them. In this room all of them stay empty.
			this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			
			this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// The layer is recorded before the base adds the entity. CustomInitialize runs last,
			// once base registration has finished.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		public override void Activity()
		{
			base.Activity();
			// Walks backwards and re-checks the index on each step, so a child whose Activity
			// removes items does not cause an out-of-range read. Example: Count is 3 and item 2
			// removes two items; i=1 then fails the check and i=0 still runs.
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
			// The base is torn down first. Each list is then walked from its end, so if a child's
			// Destroy removes it from its list, the items not yet visited keep their indices.
			// CustomDestroy runs last.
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
            // These assignments follow base.PostInitialize, so they win over anything the base
            // assigns to the same members.
            RoomName = "BonusRoom";
            BackgroundName = "Ice_Bonus";
            CameraMinimumX = -10f;
            CameraMinimumY = -33f;
            CameraMaximumX = 22f;
            CameraMaximumY = -13f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 210f;
            UnlockedItem = "";
            HasLight = false;
		}
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// Position and rotation are zeroed and restored with nothing attached in between, so
			// the entity ends exactly where it started.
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
			// Dependencies are brought up to date before SpriteManager stops updating this object,
			// so the frozen position is current. The children follow in list order.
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
			// The name is stored on every call, even when the loading below is skipped.
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				{
					// Checked outside the lock and again inside it, so two callers cannot both
					// register the callback. No callback is registered when the global content
					// manager is used.
					if (!mHasRegisteredUnload &&
						(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager))
					{
						lock (mLockObject)
						{
							if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
							{
								// The key is specific to this type. Its callback clears the flags
								// when that content manager unloads.
								FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage5ScreenBonusStaticUnload", UnloadStaticContent);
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
			// Clearing both flags lets the next LoadStaticContent run fully and register the
			// callback again.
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
		/// Empty hooks: CustomInitialize runs from AddToManagers, CustomActivity and CustomDestroy
		/// run at the end of Activity and Destroy, and CustomLoadStaticContent runs at the end of a
		/// first load.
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
