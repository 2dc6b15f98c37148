using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
#if FRB_MDX
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework;
#endif
using IxnoVik;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	public class Room5 : BaseRoomWaves, IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public new static string ContentManagerName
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
		// Generated Fields
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		// End Generated Fields
		
        public Room5(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        public Room5(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
		}
        protected override void InitializeEntity (bool addToManagers)
		{
            LoadStaticContent(ContentManagerName);
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Generated AddToManagers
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

			
			// End Generated AddToManagers
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            base.InitializeEntity(addToManagers);
        }
		
		public override void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
        public override void Activity()
        {
            base.Activity();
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
            // Set the default values of variables
            RoomName = "Room5";
            BackgroundName = "Room1";
            CameraMinimumX = -8f;
            CameraMinimumY = -30f;
            CameraMaximumX = 8f;
            CameraMaximumY = -19f;
            TimeBeforeExitAvailable = 75f;
            CountDown = 0f;
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 800;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 1000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 1200;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 1600;
        }
		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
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
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 800;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 1000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 1200;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 1600;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
		}
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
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
        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod(
                            "Room5StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				CustomLoadStaticContent(contentManagerName);
            }
        }
        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
		private object GetMember (string memberName)
		{
		    return null;
		}
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
        // Generated Methods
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
        // End Generated Methods
	}
}
