#region Usings

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FlatRedBall;
using FlatRedBall.Graphics;
using SpriteManager = FlatRedBall.SpriteManager;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Utilities;
using FlatRedBall.Math; 
using System.Linq; 


#endregion

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	/// <summary>
	/// Timed bonus room with no score tiers. Its four lists are created empty, so every loop below
	/// runs zero or more times and never hits null.
	/// </summary>
	public class Stage4ScreenBonus : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made static so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                // The backing value is static on BaseRoomWaves, so setting it here also changes
                // what every other room type reads.
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }

        #region Initialize
        public Stage4ScreenBonus(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Stage4ScreenBonus(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);


            // Activity, Destroy and ConvertToManuallyUpdated index these lists with no null
            // checks, so they must be assigned before base.InitializeEntity.
            this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

            base.InitializeEntity(addToManagers);
        }

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// Runs last, after the entity is already in the managers.
			CustomInitialize();
		}

		
		public override void Activity()
		{
			base.Activity();
            

            // Not sure if scoreLevel is destroyed when it is removed
            // so I run in reverse to make sure nothing important is skipped if the
            // list is shortened.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                // An element's Activity can remove entries, so the index is checked again against
                // the current Count.
                if (i < this.ScoreLevels.Count)
                {
                    // If an Entity was destroyed, this may have been shortened.
                    // Therefore, we only want to call Activity if the index is
                    // still with within bounds.
                    this.ScoreLevels[i].Activity();
                }
            }

            // Not sure if DestructibleObjectPointer is destroyed when it is removed
            // so I run in reverse to make sure nothing important is skipped if the
            // list is shortened.
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // If an Entity was destroyed, this may have been shortened.
                    // Therefore, we only want to call Activity if the index is
                    // still with within bounds.
                    this.ObjectToDestroyList[i].Activity();
                }
            }

            // Not sure if DestructibleObjectPointer is destroyed when it is removed
            // so I run in reverse to make sure nothing important is skipped if the
            // list is shortened.
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    // If an Entity was destroyed, this may have been shortened.
                    // Therefore, we only want to call Activity if the index is
                    // still with within bounds.
                    this.ObjectToDefendList[i].Activity();
                }
            }

			CustomActivity();
		}

		public override void Destroy()
		{
			base.Destroy();
			
            // Not sure if wave got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                // Walking backwards means a Destroy that removes its own entry does not shift any
                // item that has not been visited yet.
                this.Waves[i].Destroy();
            }

            // Not sure if scoreLevel got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                this.ScoreLevels[i].Destroy();
            }

            // Not sure if DestructibleObjectPointer got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                this.ObjectToDestroyList[i].Destroy();
            }

            // Not sure if DestructibleObjectPointer got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                this.ObjectToDefendList[i].Destroy();
            }

			CustomDestroy();
		}

        public override void PostInitialize()
        {
            base.PostInitialize();
            // These are set after base.PostInitialize, so they override any defaults the base
            // applies. The camera spans X -15..2 and Y -32..10.
            RoomName = "BonusRoom";
            BackgroundName = "Bonus_Room_4";
            CameraMinimumX = -15f;
            CameraMinimumY = -32f;
            CameraMaximumX = 2f;
            CameraMaximumY = 10f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 120f;
            UnlockedItem = "";
            HasLight = false;
        }
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			
			// Nothing is attached here, so zeroing and then restoring leaves the transform as it
			// was.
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
			// Dependencies are forced up to date first, so positions are final before this entity
			// and its children stop being updated automatically.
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
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload callback, so unloading it never
                    // resets IsStaticContentLoaded. The flag is set before the lock, so a second
                    // caller skips loading even while the first is still registering.
                    if(!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // The key is unique to this class, so other rooms' unload methods are kept
                        // separate.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage4ScreenBonusStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Both flags are cleared so the next LoadStaticContent loads again and registers a new
        /// unload callback.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        
        /// <summary>
        /// Always returns null, whatever name is given.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        #endregion
        #region Utilities

        private static bool IsStaticContentLoaded = false;

        #endregion

        #region EntityContainer Methods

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
        #endregion

    }
}
