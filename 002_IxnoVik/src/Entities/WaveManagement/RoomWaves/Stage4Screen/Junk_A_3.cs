#if FRB_XNA || SILVERLIGHT
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endif
using FlatRedBall;
using FlatRedBall.Graphics;
using EasyPak;
using IxnoVik;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	public class Junk_A_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
		// This is made global so that static lazy-loaded content can access it.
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

        
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		private DestructibleObjectPointer GeneratorB1;
		private DestructibleObjectPointer GeneratorH1;
		private DestructibleObjectPointer GeneratorB2;
		



		public Junk_A_3(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Junk_A_3(string contentManagerName, bool addToManagers) : 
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
			GeneratorB1 = new DestructibleObjectPointer(ContentManagerName, false);
			GeneratorB1.Name = "GeneratorB1";
			
			GeneratorH1 = new DestructibleObjectPointer(ContentManagerName, false);
			GeneratorH1.Name = "GeneratorH1";
			
			GeneratorB2 = new DestructibleObjectPointer(ContentManagerName, false);
			GeneratorB2.Name = "GeneratorB2";
			
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
            ObjectToDestroyList.Add(GeneratorB1);
            ObjectToDestroyList.Add(GeneratorH1);
            ObjectToDestroyList.Add(GeneratorB2);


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

			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// Cast must be done because other lists may need to call
					// Activity on the same PositionedObject and that list
					// may have set the CurrentIndex. 
					((ScoreLevel)ScoreLevels[i]).Activity();
				}
			}
			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					// Cast must be done because other lists may need to call
					// Activity on the same PositionedObject and that list
					// may have set the CurrentIndex. 
					((DestructibleObjectPointer)ObjectToDestroyList[i]).Activity();
				}
			}
			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					// Cast must be done because other lists may need to call
					// Activity on the same PositionedObject and that list
					// may have set the CurrentIndex. 
					((DestructibleObjectPointer)ObjectToDefendList[i]).Activity();
				}
			}

            CustomActivity();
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

            CustomDestroy();
		}

		public override void PostInitialize ()
		{
			base.PostInitialize ();
            RoomName = "Junk_A_3";
            BackgroundName = "Junk_Citern";
            CameraMinimumX = -12.0f;
            CameraMinimumY = -37.0f;
            CameraMaximumX = 12.0f;
            CameraMaximumY = -15.0f;
            TimeBeforeExitAvailable = 190.0f;
            CountDown = 150.0f;
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = true;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 10000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 12000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 15000;
		}

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
			base.AddToManagersBottomUp(layerToAddTo);

			float rotationXBackup = base.RotationX;
			float rotationYBackup = base.RotationY;
			float rotationZBackup = base.RotationZ;

			float xBackup = base.X;
			float yBackup = base.Y;
			float zBackup = base.Z;

			base.X = 0;
			base.Y = 0;
			base.Z = 0;
			base.RotationX = 0;
			base.RotationY = 0;
			base.RotationZ = 0;

			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 8000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 10000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 12000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 15000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			GeneratorB1.AddToManagers(layerToAddTo);
			if (GeneratorB1.Parent == null)
			{
				GeneratorB1.AttachTo(this, true);
			}
			GeneratorH1.AddToManagers(layerToAddTo);
			if (GeneratorH1.Parent == null)
			{
				GeneratorH1.AttachTo(this, true);
			}
			GeneratorB2.AddToManagers(layerToAddTo);
			if (GeneratorB2.Parent == null)
			{
				GeneratorB2.AttachTo(this, true);
			}

			base.X = xBackup;
			base.Y = yBackup;
			base.Z = zBackup;

			base.RotationX = rotationXBackup;
			base.RotationY = rotationYBackup;
			base.RotationZ = rotationZBackup;
		
}

		public override void ConvertToManuallyUpdated()
		{
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_A_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            } // if (!IsStaticContentLoaded)
        }
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
		private object GetMember(string memberName)
		{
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

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }
	}
}
