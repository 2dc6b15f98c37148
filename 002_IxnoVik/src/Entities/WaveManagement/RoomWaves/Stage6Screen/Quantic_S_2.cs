using System;
using System.Linq;
using System.Xml.Serialization;
#if FRB_XNA || SILVERLIGHT || WINDOWS_PHONE || ANDROID
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
#endif
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Utilities;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public class Quantic_S_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
        /// <summary>
        /// Gets or sets the name of the content manager to be used when loading content.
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
		

        public Quantic_S_2(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        public Quantic_S_2(string contentManagerName, bool addToManagers) : 
            base (contentManagerName, addToManagers)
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
			base.AddToManagers (layerToAddTo);
			CustomInitialize();
		}


        public override void Activity()
        {
			base.Activity();
			
			// We do the Scores first in case the screen ends
			// This way we record the score before moving to another screen.
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < this.ScoreLevels.Count)
				{
					// If a Destroy or Die call removes this from the managers, for loops
					// that call activity may not be able to complete.
					this.ScoreLevels[i].Activity();
				}
			}

			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDestroyList.Count)
				{
					// If a Destroy or Die call removes this from the managers, for loops
					// that call activity may not be able to complete.
					this.ObjectToDestroyList[i].Activity();
				}
			}

			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDefendList.Count)
				{
					// If a Destroy or Die call removes this from the managers, for loops
					// that call activity may not be able to complete.
					this.ObjectToDefendList[i].Activity();
				}
			}


			CustomActivity();
        }

		public override void Destroy ()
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

	    public override void PostInitialize () 
	    { 
            base.PostInitialize();
			
			this.RoomName = "Quantic_S_2";
			this.BackgroundName = "Quantic_Hexa";
			this.CameraMinimumX = -18f;
			this.CameraMinimumY = -42f;
			this.CameraMaximumX = 18f;
			this.CameraMaximumY = -8f;
			this.TimeBeforeExitAvailable = 160f;
			this.CountDown = 0f;
			this.UnlockedItem = "Upgrade_Drones";
			this.HasLight = false;
			this.Level1.MoneyReward = 50;
			this.Level1.ScoreValue = 0;
			this.Level2.MoneyReward = 20;
			this.Level2.ScoreValue = 7000;
			this.Level3.MoneyReward = 15;
			this.Level3.ScoreValue = 10000;
			this.Level4.MoneyReward = 10;
			this.Level4.ScoreValue = 14000;
			this.Level5.MoneyReward = 5;
			this.Level5.ScoreValue = 16000;
        }
        
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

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

			{
				{
					this.Level1.AddToManagers(layerToAddTo);
					Level1.MoneyReward = 50;
					Level1.ScoreValue = 0;

					if (this.Level1.Parent == null)
					{
						this.Level1.AttachTo(this, true);
					}
				}
			}
			{
				{
					this.Level2.AddToManagers(layerToAddTo);
					Level2.MoneyReward = 20;
					Level2.ScoreValue = 7000;

					if (this.Level2.Parent == null)
					{
						this.Level2.AttachTo(this, true);
					}
				}
			}
			{
				{
					this.Level3.AddToManagers(layerToAddTo);
					Level3.MoneyReward = 15;
					Level3.ScoreValue = 10000;

					if (this.Level3.Parent == null)
					{
						this.Level3.AttachTo(this, true);
					}
				}
			}
			{
				{
					this.Level4.AddToManagers(layerToAddTo);
					Level4.MoneyReward = 10;
					Level4.ScoreValue = 14000;

					if (this.Level4.Parent == null)
					{
						this.Level4.AttachTo(this, true);
					}
				}
			}
			{
				{
					this.Level5.AddToManagers(layerToAddTo);
					Level5.MoneyReward = 5;
					Level5.ScoreValue = 16000;

					if (this.Level5.Parent == null)
					{
						this.Level5.AttachTo(this, true);
					}
				}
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
			foreach (Wave item in Waves)
			{
				item.ConvertToManuallyUpdated();
			}
			foreach (ScoreLevel item in ScoreLevels)
			{
				item.ConvertToManuallyUpdated();
			}
			foreach (DestructibleObjectPointer item in ObjectToDestroyList)
			{
				item.ConvertToManuallyUpdated();
			}
			foreach (DestructibleObjectPointer item in ObjectToDefendList)
			{
				item.ConvertToManuallyUpdated();
			}

        }

		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;
		static bool IsStaticContentLoaded = false;
        #region Methods

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            
            
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {

                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }

                }
                bool shouldLoadContentFirstTime = false;
                #if FRB_XNA || SILVERLIGHT || WINDOWS_PHONE || ANDROID
                if(ContentManagerName == FlatRedBallServices.GlobalContentManager)
                {
                    shouldLoadContentFirstTime = true;
                }
                #endif
                if (shouldLoadContentFirstTime && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_2StaticUnload", UnloadStaticContent);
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



		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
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

        static void CustomLoadStaticContent(string contentManagerName)
        {
        }
		#endregion
	}
}
