#if ANDROID || IOS || DESKTOP_GL || STANDARD
#define REQUIRES_PRIMARY_THREAD_LOADING
#endif
using System;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework.Graphics;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen;
using IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
    public partial class Stage3ScreenBonus : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        #region Fields
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
        #endregion

        #region Properties

		public static string ContentManagerName
		{
			get
			{
				return IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName;
			}
			set
			{
				IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.ContentManagerName = value;
			}
		}

        #endregion

        #region Events

        #endregion
        // Generated Fields

		// End Generated Fields
		
		// Custom Fields

		// End Custom Fields


        #region Methods

		public Stage3ScreenBonus(string contentManagerName) : 
				this(contentManagerName, true)
		{

		}

		public Stage3ScreenBonus(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			


			base.InitializeEntity(addToManagers);
		}

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }


        public override void Activity()
        {
            base.Activity();
            
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < this.ScoreLevels.Count)
				{
					// This is done so that if an Activity call destroys any entities,
					// we don't skip over any Activity calls
					this.ScoreLevels[i].Activity();
				}
			}

			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDestroyList.Count)
				{
					// This is done so that if an Activity call destroys any entities,
					// we don't skip over any Activity calls
					this.ObjectToDestroyList[i].Activity();
				}
			}

			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDefendList.Count)
				{
					// This is done so that if an Activity call destroys any entities,
					// we don't skip over any Activity calls
					this.ObjectToDefendList[i].Activity();
				}
			}



            CustomActivity();


        }

        public override void Destroy()
        {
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
            
                this.RoomName = "BonusRoom";
                this.BackgroundName = "Bonus_Room_3";
                this.CameraMinimumX = -18F;
                this.CameraMinimumY = -35F;
                this.CameraMaximumX = 12F;
                this.CameraMaximumY = -15F;
                this.TimeBeforeExitAvailable = 190F;
                this.CountDown = 180F;
                this.UnlockedItem = "";
                this.HasLight = false;
        }

        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            
            
            
            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0f;
            this.RotationY = 0f;
            this.RotationZ = 0f;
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
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage3ScreenBonusStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
        }
		
        #endregion

	}

}
