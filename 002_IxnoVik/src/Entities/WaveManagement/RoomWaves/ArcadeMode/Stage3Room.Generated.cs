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
using IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode
{
    public partial class Stage3Room : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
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
		
		#region Methods ScoreLevel
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

		#endregion



        #region Methods

		public Stage3Room(string contentManagerName) : 
				this(contentManagerName, true)
		{

		}

		public Stage3Room(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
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
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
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
            
                this.RoomName = "Stage3Room";
                this.BackgroundName = "Stage3Room";
                this.CameraMinimumX = -15F;
                this.CameraMinimumY = -45F;
                this.CameraMaximumX = 15F;
                this.CameraMaximumY = -5F;
                this.TimeBeforeExitAvailable = 300F;
                this.CountDown = 0F;
                this.UnlockedItem = "";
                this.HasLight = false;
                this.Level1.ScoreValue = 6750;
                this.Level2.ScoreValue = 18000;
                this.Level3.ScoreValue = 29250;
                this.Level4.ScoreValue = 38250;
                this.Level5.ScoreValue = 45000;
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
            Level1.AddToManagers(layerToAddTo);
            Level1.ScoreValue = 6750;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.ScoreValue = 18000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.ScoreValue = 29250;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.ScoreValue = 38250;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.ScoreValue = 45000;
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
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage3RoomStaticUnload", UnloadStaticContent);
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
