/*
 * Sets up room 8 of the first stage screen as a BaseRoomWaves entity holding five ScoreLevel tiers
 * and lists of waves, objects to destroy and objects to defend. InitializeEntity creates the lists
 * and tiers, PostInitialize assigns the room settings plus a money reward and a score value per
 * tier, and AddToManagersBottomUp registers each tier and parents it to the room. Per-frame
 * activity, destruction and conversion to manual updates go through the base class first and then
 * on to each child list. Static load state belongs to this class, but the content manager name
 * lives in BaseRoomWaves and is shared.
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


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	public class Room8 : BaseRoomWaves, IDestroyable
	{
		#region Entities

		/// <summary>
		/// These tiers are built with addToManagers false and join the managers only when
		/// AddToManagersBottomUp reaches them.
		/// </summary>
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;

		#endregion




		#region Content Manager Name and StaticContentLoad




		/// <summary>
		/// The lock serializes unload registration, and the two flags track registration and load;
		/// they are static, so every Room8 instance sees the same values.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		/// <summary>
		/// Hides the base static yet forwards both reads and writes to BaseRoomWaves, so all rooms
		/// share a single name and the last write wins.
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

		public Room8(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Room8(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// Runs after the base constructor, leaving the shared static set to this room's name.
			ContentManagerName = contentManagerName;
		}

		/// <summary>
		/// The lists and tiers must exist before base.InitializeEntity is called; ScoreLevels
		/// receives them in order Level1 to Level5.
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
			// The layer is stored before the base call, and CustomInitialize is called after it.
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

			// Waves is left out of this walk; only the tiers and the two pointer lists are
			// stepped.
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
		/// The base is destroyed before the children, each list is walked backward with no bounds
		/// check, and CustomDestroy runs last.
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

			RoomName = "Room8";
			BackgroundName = "Room2";
			// Camera X spans -8 to 8, which is 16 units, and Y spans -30 to -19, which is 11
			// units.
			CameraMinimumX = -8f;
			CameraMinimumY = -30f;
			CameraMaximumX = 8f;
			CameraMaximumY = -19f;
			TimeBeforeExitAvailable = 110f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = false;

			// Money reward falls from 50 to 5 while the score value climbs from 0 to 6000, so
			// Level1 pairs the largest reward with a score of 0.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 1500;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 3000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 4000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 6000;
        }
		
		
		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The pose is saved and cleared so that AttachTo with true, which preserves each
			// tier's absolute position, records that position as the tier's offset from the room;
			// putting the pose back then moves the tiers with the room.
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
			// The same reward and score as PostInitialize, set again here, so editing a tier means
			// changing both places.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// Only a tier with no parent is attached; an existing parent is left in place.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 1500;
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
			Level4.ScoreValue = 4000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 6000;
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


		public static new void LoadStaticContent(string contentManagerName)
		{
			// The shared name is overwritten on every call, whether or not content is already
			// loaded.
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				// Flagged before the work, so repeat calls skip straight past until
				// UnloadStaticContent resets it.
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					// No callback is registered for the global content manager, and the flag stops
					// a second registration.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room8StaticUnload", UnloadStaticContent);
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
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room8StaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}
				
				
				// Reached only on the first load after construction or after an unload.
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are refreshed first so the room's final positions are current before it
			// stops being updated automatically; the child lists are then converted in index
			// order.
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
		/// <summary>
		/// Invoked through the registered callback; resetting both flags lets the next
		/// LoadStaticContent reload and register again.
		/// </summary>
		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}

		/// <summary>
		/// Always returns null, whatever name is passed.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}
		#endregion



        #region Custom Code



        // This method is called when the Entity is added to managers. Entities which are
        // instantiated but not added to managers will not have this method called.
        private void CustomInitialize()
		{
		}

		/// <summary>
		/// Empty per-frame hook, called by Activity after all child lists.
		/// </summary>
		private void CustomActivity()
		{
		}


        /// <summary>
        /// Empty teardown hook, called at the end of Destroy.
        /// </summary>
        private void CustomDestroy()
		{
		}

        /// <summary>
        /// Empty static hook, called by LoadStaticContent only on a fresh load.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
		{
		}
        #endregion
	}
}
