/*
 * Room2 defines one room of waves: five score levels, two objects to destroy, camera limits and a
 * countdown, and it drives those children through the entity lifecycle. InitializeEntity loads
 * static content, creates the lists and child entities without registering them, fills the lists,
 * and then hands over to the base class. AddToManagersBottomUp registers and attaches the
 * children, PostInitialize sets the room values, and AddToManagers stores the layer and runs the
 * custom hook. Activity and Destroy walk every child list from the end, and
 * ConvertToManuallyUpdated walks them from the start. Static load and unload state is shared by
 * all instances, and unload registration runs under a lock.
 */
#region Using Statements
using System;
using System.Linq;


#endregion
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
    public partial class Room2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        #region Entity Level Objects

        /// <summary>
        /// Level1 to Level5 are added to ScoreLevels in this order, so Level1 is at index 0. Money
        /// rewards fall from 50 to 5 while score values rise from 0 to 5000.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        /// <summary>
        /// Both pointers go into ObjectToDestroyList. Nothing in this class adds to
        /// ObjectToDefendList, so it stays empty here.
        /// </summary>
        private DestructibleObjectPointer Object1;
        private DestructibleObjectPointer Object2;
        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes the static on BaseRoomWaves, so a value set through Room2 is the same
        /// value the base class sees.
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
        #endregion

        #region Methods

        /// <summary>
        /// Defaults addToManagers to true.
        /// </summary>
        public Room2(string contentManagerName) : 
            this(contentManagerName, true)
        {
		
		}
		
		public Room2(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            // Stores the name in the shared static once base construction has finished.
            ContentManagerName = contentManagerName;
		}
		
		
		/// <summary>
		/// Children are created with addToManagers false; AddToManagersBottomUp registers them
		/// later. The lists must exist before the Add calls below.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{
            LoadStaticContent(ContentManagerName);


			// The wave list starts empty, and this class adds no waves to it.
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

            Object1 = new DestructibleObjectPointer(ContentManagerName, false);
            Object1.Name = "Object1";
            Object2 = new DestructibleObjectPointer(ContentManagerName, false);
            Object2.Name = "Object2";

			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);

            ObjectToDestroyList.Add(Object1);
            ObjectToDestroyList.Add(Object2);

            // Runs last so the base sees filled lists and built children.
            base.InitializeEntity(addToManagers);
		}

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
			LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
			// Runs after base registration, so the custom hook sees the entity already added to
			// managers.
			CustomInitialize();
        }
        public override void Activity()
		{
			base.Activity();
			// Walking backwards and checking i against the current Count lets a child's Activity
			// shrink the list without an out-of-range access. For example, with 5 levels, if index
			// 4 removes two entries, Count becomes 3 and i = 3 is skipped.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// If this is an entity, we have to call its activity
					// This is because the entities creates lists of PositionedObjects
					ScoreLevels[i].Activity();
				}
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					// If this is an entity, we have to call its activity
					// This is because the entities creates lists of PositionedObjects
					ObjectToDestroyList[i].Activity();
				}
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					// If this is an entity, we have to call its activity
					// This is because the entities creates lists of PositionedObjects
					ObjectToDefendList[i].Activity();
				}
			}
            CustomActivity();
		}
		/// <summary>
		/// Children are destroyed from the last index down, so if a Destroy call removes its entry,
		/// the remaining lower indices stay valid.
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

        /// <summary>
        /// Camera X may range from -8 to 8 and Y from -30 to -19. The exit wait and the countdown
        /// both start at 140. The reward values repeat those set in AddToManagersBottomUp, so both
        /// places must be changed together.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            RoomName = "Room2";
            BackgroundName = "Room2";
            CameraMinimumX = -8f;
            CameraMinimumY = -30f;
            CameraMaximumX = 8f;
            CameraMaximumY = -19f;
            TimeBeforeExitAvailable = 140f;
            CountDown = 140f;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 2000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 3000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 4000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 5000;
        }

        /// <summary>
        /// The room's position and rotation are saved and zeroed, so each child attached with
        /// relative positioning keeps its own coordinates as the offset. They are restored at the
        /// end, so the children then follow the room.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldXRot = RotationX;
            float oldYRot = RotationY;
            float oldZRot = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            Level1.AddToManagers(layerToAddTo);
            // Rewards are set again right after the child registers with the managers.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // Only unparented children are attached, so a child that already has a parent keeps
            // it.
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
            Level4.ScoreValue = 4000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 5000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            Object1.AddToManagers(layerToAddTo);
            if (Object1.Parent == null)
            {
                Object1.AttachTo(this, true);
            }
            Object2.AddToManagers(layerToAddTo);
            if (Object2.Parent == null)
            {
                Object2.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldXRot;
            RotationY = oldYRot;
            RotationZ = oldZRot;
        }

        /// <summary>
        /// Dependencies are forced up to date first, so positions are current when automatic
        /// updating stops. A forward loop is enough here because nothing is removed.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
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
        /// The loaded flag is set before the lock, and CustomLoadStaticContent runs only on the
        /// first load after each unload. The unload callback is registered once and never for the
        /// global content manager.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent call load again and register the
        /// unload callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;

            mHasRegisteredUnload = false;
        }
		
        /// <summary>
        /// Returns null for any member name.
        /// </summary>
        private object GetMember(string memberName)
		{
			return null;
		}
		
        #endregion
    }
	
	public partial class Room2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// Guards the check-and-set of mHasRegisteredUnload.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;

        #region Properties
        
        static bool IsStaticContentLoaded = false;
        


        #endregion
		
        #region Methods

        /// <summary>
        /// Empty hook, called at the end of AddToManagers.
        /// </summary>
        private void CustomInitialize()
		{
		}
        
        /// <summary>
        /// Empty hook, called after all children have run their activity.
        /// </summary>
        private void CustomActivity()
        {
		}
		
		/// <summary>
		/// Empty hook, called after every child list has been destroyed.
		/// </summary>
		private void CustomDestroy()


		{
		}

        
        /// <summary>
        /// Empty hook, called once per load cycle from LoadStaticContent.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
		}

        #endregion

    }
}
