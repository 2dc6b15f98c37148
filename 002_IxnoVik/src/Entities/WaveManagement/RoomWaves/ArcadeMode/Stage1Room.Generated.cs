#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Input;
using IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode;
using IxnoVik.Screens;
#if FRB_XNA && !SILVERLIGHT
using Model = Microsoft.Xna.Framework.Graphics.Model;
#endif
#endregion


namespace IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode
{
	public class Stage1Room : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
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
        {}
		public static string ContentManagerName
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
		public Stage1Room(string contentManagerName) : 
				this(contentManagerName, true)
		{
        }
        public Stage1Room(string contentManagerName, bool addToManagers) : 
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
			// Not calling CustomInitialize because this is called in AddToManagers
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
        
		public override void PostInitialize ()
		{
            base.PostInitialize();
            RoomName = "Stage1Room";
            BackgroundName = "Stage1Room";
            CameraMinimumX = -8F;
            CameraMinimumY = -30F;
            CameraMaximumX = 8F;
            CameraMaximumY = -19F;
            TimeBeforeExitAvailable = 300F;
            CountDown = 0F;
            UnlockedItem = "";
            HasLight = false;
            Level1.ScoreValue = 12000;
            Level2.ScoreValue = 32000;
            Level3.ScoreValue = 52000;
            Level4.ScoreValue = 68000;
            Level5.ScoreValue = 80000;
		}
        
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            base.AddToManagersBottomUp(layerToAddTo);
			// Store these off
			float X = base.X;
			float Y = base.Y;
			float Z = base.Z;
			float RotationX = this.RotationX;
			float RotationY = this.RotationY;
			float RotationZ = this.RotationZ;
			// Set them to 0 to add all the score levels
			// at 0, 0, 0.
			base.X = 0;
			base.Y = 0;
			base.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;


            Level1.AddToManagers(layerToAddTo);
            Level1.ScoreValue = 12000;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.ScoreValue = 32000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.ScoreValue = 52000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.ScoreValue = 68000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.ScoreValue = 80000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Set the object back to the original position
			base.X = X;
			base.Y = Y;
			base.Z = Z;
            this.RotationX = RotationX;
            this.RotationY = RotationY;
            this.RotationZ = RotationZ;
		}
        
		public override void ConvertToManuallyUpdated()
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage1RoomStaticUnload", UnloadStaticContent);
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

        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
	}
}
