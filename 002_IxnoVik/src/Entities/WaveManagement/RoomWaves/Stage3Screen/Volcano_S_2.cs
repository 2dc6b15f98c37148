#if FRB_MDX
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Microsoft.Xna.Framework.Content;
#endif

using System;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using SpriteManager = FlatRedBall.SpriteManager;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_S_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;
		static bool IsStaticContentLoaded = false;
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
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
		public Volcano_S_2(string contentManagerName) : 
				this(contentManagerName, true)
		{
		}
		public Volcano_S_2(string contentManagerName, bool addToManagers) : 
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
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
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
				    this.ScoreLevels[i].Activity();
			    }
			}
			
			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
			    if (i < this.ObjectToDestroyList.Count)
			    {
				    this.ObjectToDestroyList[i].Activity();
			    }
			}
			
			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
			    if (i < this.ObjectToDefendList.Count)
			    {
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

			RoomName = "Volcano_S_2";
			BackgroundName = "Volcano_Rectangle";
			CameraMinimumX = -20f;
			CameraMinimumY = -40f;
			CameraMaximumX = 20f;
			CameraMaximumY = -10f;
			TimeBeforeExitAvailable = 140f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = false;
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 7000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 10000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 13000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 15000;
		}
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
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
			Level2.ScoreValue = 7000;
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
			Level4.ScoreValue = 13000;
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
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;

		}
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			
			this.ForceUpdateDependenciesDeep();
			
			SpriteManager.ConvertToManuallyUpdated(this);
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
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_S_2StaticUnload", UnloadStaticContent);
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
	}
}
