using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
using FlatRedBall.Input;
using SpriteManager = FlatRedBall.SpriteManager;
using FlatRedBall.Graphics;
#if FRB_MDX
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endif


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	public class Junk_S_9 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		new public static string ContentManagerName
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

		#region Events


		#endregion

		#region Methods

		public Junk_S_9(string contentManagerName) 
			: this(contentManagerName, true)
		{
		}

		public Junk_S_9(string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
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
			this.CustomInitialize();
		}
		
		
		public override void Activity()
		{
			
			base.Activity();

			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// We do the extra if-check because
					// activity could destroy any number
					// of entities.
					ScoreLevels[i].Activity();
				}
			}

            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // We do the extra if-check because
                    // activity could destroy any number
                    // of entities.
                    ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // We do the extra if-check because
                    // activity could destroy any number
                    // of entities.
                    ObjectToDefendList[i].Activity();
                }
            }

			this.CustomActivity();
		}
		
		public override void Destroy()
		{

            base.Destroy();
            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                Waves[i].Destroy();
            }



			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				ScoreLevels[i].Destroy();
			}

            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                ObjectToDestroyList[i].Destroy();
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                ObjectToDefendList[i].Destroy();
            }

			this.CustomDestroy();
		}


        public override void PostInitialize()
        {
            base.PostInitialize();

			this.RoomName = "Junk_S_9";
			this.BackgroundName = "Junk_Angle_B";
			this.CameraMinimumX = -18f;
			this.CameraMinimumY = -55f;
			this.CameraMaximumX = 16f;
			this.CameraMaximumY = -13f;
			this.TimeBeforeExitAvailable = 190f;
			this.CountDown = 0f;
			this.UnlockedItem = "Upgrade_FreeItem";
			this.HasLight = false;



			this.Level1.MoneyReward = 50;
			this.Level1.ScoreValue = 0;

			this.Level2.MoneyReward = 20;
			this.Level2.ScoreValue = 12000;

			this.Level3.MoneyReward = 15;
			this.Level3.ScoreValue = 16500;

			this.Level4.MoneyReward = 10;
			this.Level4.ScoreValue = 20000;

			this.Level5.MoneyReward = 5;
			this.Level5.ScoreValue = 22500;

        }

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);

			var oldPosition = RotationX;
			var oldRotationY = RotationY;
			var oldRotationZ = RotationZ;
			var oldXPosition = X;
			var oldYPosition = Y;
			var oldZPosition = Z;


			this.X = 0f;
			this.Y = 0f;
			this.Z = 0f;
			this.RotationX = 0f;
			this.RotationY = 0f;
			this.RotationZ = 0f;


            Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			

			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
            Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 12000;
			

			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
            Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 16500;
			

			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
            Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 20000;
			

			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
            Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 22500;
			

			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}


			X = oldXPosition;
			Y = oldYPosition;
			Z = oldZPosition;
			RotationX = oldPosition;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}
		
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();

			this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);

            for (int i = 0; i < Waves.Count; i++)
            {
                this.Waves[i].ConvertToManuallyUpdated();
            }

			



			for (int i = 0; i < ScoreLevels.Count; i++)
			{
				this.ScoreLevels[i].ConvertToManuallyUpdated();
			}

            for (int i = 0; i < ObjectToDestroyList.Count; i++)
            {
                this.ObjectToDestroyList[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ObjectToDefendList.Count; i++)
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
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_S_9StaticUnload", UnloadStaticContent);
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
            switch(memberName)
            {
            }
            return null;
        }
        #endregion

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
        
		
    }
    
}
