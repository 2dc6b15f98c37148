/*
 * Defines the arcade-mode stage 5 room as a BaseRoomWaves entity that owns five ScoreLevel tiers
 * plus lists of waves, objects to destroy and objects to defend. InitializeEntity builds the lists
 * and tiers, PostInitialize fills in the room settings and a rising score value per tier, and
 * AddToManagersBottomUp registers each tier and attaches it to the room. Activity, Destroy and
 * ConvertToManuallyUpdated run the base class first and then pass the call on to the child lists.
 * Static load state belongs to this class alone, while the content manager name is kept in
 * BaseRoomWaves and shared.
 */
#region Usings
using System;
using System.Linq;

using FlatRedBall;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.Input;

using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using FlatRedBall.Math.Splines;
using IxnoVik.Entities;

using Polygon = FlatRedBall.Math.Geometry.Polygon;
using Microsoft.Xna.Framework;
using Color = Microsoft.Xna.Framework.Color;
using TextureAddress = Microsoft.Xna.Framework.Graphics.TextureAddressMode;
// Generated Imports
#endregion


namespace IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode
{
	public class Stage5Room : BaseRoomWaves, IDestroyable
	{
		#region Entities

		/// <summary>
		/// The five score tiers are created without being added to managers and only join them in
		/// AddToManagersBottomUp.
		/// </summary>
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;

		#endregion




		#region Content Manager Name and StaticContentLoad


        /// <summary>
        /// Empty hook that LoadStaticContent runs once per static load, that is, after construction
        /// or after UnloadStaticContent clears the flags.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

        // This method is called when the Entity is added to managers. Entities which are
        // instantiated but not added to managers will not have this method called.
        private void CustomInitialize()
		{
		}

		private void CustomActivity()
		{
		}


        private void CustomDestroy()
		{
		}


		/// <summary>
		/// The lock guards unload registration in LoadStaticContent, and the two flags record
		/// whether that registration and the static load have happened; all three are shared by
		/// every instance of this class.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		/// <summary>
		/// Hides the base static but reads and writes BaseRoomWaves's own value, so every room
		/// class shares one name and the most recent assignment wins.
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

		public Stage5Room(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Stage5Room(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// Assigned after the base constructor returns, so the shared static ends up holding
			// this room's name.
			ContentManagerName = contentManagerName;
		}

		/// <summary>
		/// The lists and tiers are built, and the tiers are added to ScoreLevels in order Level1 to
		/// Level5, before base.InitializeEntity runs, so they already exist when the base code
		/// runs.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			mWaves = new PositionedObjectList<Wave>();

			mScoreLevels = new PositionedObjectList<ScoreLevel>();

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

			mObjectToDestroyList = new PositionedObjectList<DestructibleObjectPointer>();

			mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();


			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);

			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
			// The layer is recorded before the base call, and CustomInitialize runs last.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}


		public override void Activity()
		{
			// We do the extra checks just in case the
			// list is modified during iteration.  The
			// check does worst-case n^2/2 iterations, so
			// it's not too inefficient.  If you know you
			// won't be modifying the list during iteration
			// you can optimize this.
			base.Activity();

			// Only ScoreLevels and the two pointer lists are walked here; Waves is not.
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

		/// <summary>
		/// Base state is torn down before the children, and each list is walked from its last index
		/// with no bounds check.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();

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
            RoomName = "Stage5Room";
			BackgroundName = "Stage5Room";
			// Camera X spans -13 to 13, which is 26 units, and Y spans -36 to -14, which is 22
			// units.
			CameraMinimumX = -13f;
			CameraMinimumY = -36f;
			CameraMaximumX = 13f;
			CameraMaximumY = -14f;
			TimeBeforeExitAvailable = 300f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = false;

			// Tier scores rise from 11250 to 75000, so Level5 sits 63750 above Level1.
			Level1.ScoreValue = 11250;
			Level2.ScoreValue = 30000;
			Level3.ScoreValue = 48750;
			Level4.ScoreValue = 63750;
			Level5.ScoreValue = 75000;
        }
		
		
		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The pose is saved and zeroed so that AttachTo with true, which keeps a child's
			// absolute position, stores each tier's current position as its offset from the room;
			// restoring the pose afterwards carries the tiers along with it.
			float oldXRotation = RotationX;
            float oldYRotation = RotationY;
            float oldZRotation = RotationZ;
			float oldXPosition = X;
			float oldYPosition = Y;
			float oldZPosition = Z;
			
			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;
			
			Level1.AddToManagers(layerToAddTo);
			// Repeats the value from PostInitialize, so a tier value changed in one place must
			// also be changed in the other.
			Level1.ScoreValue = 11250;
			// A tier that already has a parent keeps it and is not reattached.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.ScoreValue = 30000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.ScoreValue = 48750;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.ScoreValue = 63750;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.ScoreValue = 75000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			
			
			this.X = oldXPosition;
			this.Y = oldYPosition;
			this.Z = oldZPosition;
			this.RotationX = oldXRotation;
			this.RotationY = oldYRotation;
			this.RotationZ = oldZRotation;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are brought up to date before the room leaves automatic updating, so
			// positions reflect the latest parent offsets; the children are then converted from
			// first index to last.
			ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
			for (int i = 0; i < this.Waves.Count; i++)
			{
				Waves[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ScoreLevels.Count; i++)
			{
				ScoreLevels[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
			{
				ObjectToDestroyList[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDefendList.Count; i++)
			{
				ObjectToDefendList[i].ConvertToManuallyUpdated();
			}
		}


		public static new void LoadStaticContent(string contentManagerName)
		{
			// The shared name is set on every call, even when content is already loaded.
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				// Set before any work is done, so later calls skip this block until
				// UnloadStaticContent clears it.
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					// Registration is skipped for the global content manager, and the flag keeps
					// the callback from being added twice.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage5RoomStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				bool registerUnload = false;
				if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage5RoomStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}
				
				
				// Runs only on the first load after construction or after an unload.
				CustomLoadStaticContent(contentManagerName);
			}
		}
		/// <summary>
		/// Called by the content manager it was registered with; clearing both flags lets the next
		/// LoadStaticContent load again and register afresh.
		/// </summary>
		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}

		/// <summary>
		/// Returns null for every member name.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}
		#endregion


	}
}
