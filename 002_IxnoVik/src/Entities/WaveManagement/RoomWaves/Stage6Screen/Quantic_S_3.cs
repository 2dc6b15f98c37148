using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities.WaveManagement; 

#if FRB_MDX
using System;
using Microsoft.DirectX;
using FlatRedBall.Utilities;
using Direct3D = Microsoft.DirectX.Direct3D;
#else
using Vector3 = Microsoft.Xna.Framework.Vector3;
#endif

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public class Quantic_S_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        public Quantic_S_3(string contentManagerName) :
            this(contentManagerName, true)
        {
        }
        public Quantic_S_3(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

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
		
		} // InitializeEntity

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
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
                    // This is necessary becuase the Destroy call may happen in the Activity.
                    ScoreLevels[i].Activity();
                }
            }
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // This is necessary becuase the Destroy call may happen in the Activity.
                    ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // This is necessary becuase the Destroy call may happen in the Activity.
                    ObjectToDefendList[i].Activity();
                }
            }
			
            CustomActivity();
			
            
		} // Activity
		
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
			
		} // Destroy
		public override void PostInitialize ()
		{
			base.PostInitialize();
			
            // Generated AssignProperties
            RoomName = "Quantic_S_3";
            BackgroundName = "Quantic_Square";
            CameraMinimumX = -8f;
            CameraMinimumY = -35f;
            CameraMaximumX = 8f;
            CameraMaximumY = -14f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 0f;
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 13500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 17000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 21000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 25000;
            // End Generated AssignProperties
			
		} // PostInitialize
		
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			{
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
                Level2.ScoreValue = 13500;
                if (Level2.Parent == null)
                {
                    Level2.AttachTo(this, true);
                }
                Level3.AddToManagers(layerToAddTo);
                Level3.MoneyReward = 15;
                Level3.ScoreValue = 17000;
                if (Level3.Parent == null)
                {
                    Level3.AttachTo(this, true);
                }
                Level4.AddToManagers(layerToAddTo);
                Level4.MoneyReward = 10;
                Level4.ScoreValue = 21000;
                if (Level4.Parent == null)
                {
                    Level4.AttachTo(this, true);
                }
                Level5.AddToManagers(layerToAddTo);
                Level5.MoneyReward = 5;
                Level5.ScoreValue = 25000;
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
			
		} // AddToManagersBottomUp
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			ForceUpdateDependenciesDeep();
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
		} // ConvertToManuallyUpdated
        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_3StaticUnload", UnloadStaticContent);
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
        private object GetMember (string memberName)
        {
            return null;
        }
        private void CustomInitialize() 
        {
        } // CustomInitialize
		private void CustomActivity()
		{
		} // CustomActivity
		private void CustomDestroy()
		{
		} // CustomDestroy
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        } // CustomLoadStaticContent
	}
}
