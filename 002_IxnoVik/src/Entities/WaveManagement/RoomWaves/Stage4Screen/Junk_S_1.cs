using System;
using System.Linq;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Entities;
using IxnoVik.Factories;
using IxnoVik.Screens;

#if FRB_MDX
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework.Graphics;
#endif
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
#endif
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	public class Junk_S_1 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		private void CustomInitialize ()
		{
		}
		private void CustomActivity ()
		{
		}
		private void CustomDestroy ()
		{
		}
		private static void CustomLoadStaticContent (string contentManagerName)
		{
		}
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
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
		public Junk_S_1 (string contentManagerName) :
			this(contentManagerName, true)
		{
		}
		public Junk_S_1 (string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity (bool addToManagers)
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
		public override void Activity ()
		{
			base.Activity();
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// This is necessary because the Entity may be destroyed, which
					// removes it from this list.  
					ScoreLevels[i].Activity();
				}
			}
			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					// This is necessary because the Entity may be destroyed, which
					// removes it from this list.  
					ObjectToDestroyList[i].Activity();
				}
			}
			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					// This is necessary because the Entity may be destroyed, which
					// removes it from this list.  
					ObjectToDefendList[i].Activity();
				}
			}
			CustomActivity();
		}
		public override void Destroy ()
		{
			base.Destroy();
			for (int i = Waves.Count - 1; i > -1; i--)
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
			base.PostInitialize();
			RoomName = "Junk_S_1";
			BackgroundName = "Junk_X";
			 CameraMinimumX  = -10f;
			 CameraMinimumY  = -35f;
			 CameraMaximumX  = 10f;
			 CameraMaximumY  = -16f;
			 TimeBeforeExitAvailable  = 190f;
			 CountDown  = 0f;
			 UnlockedItem  = "";
			 HasLight  = false;
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 5000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 8000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 10500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 13000;
		}
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			float oldXForCreation = this.RotationX;
			float oldYForCreation = this.RotationY;
			float oldZForCreation = this.RotationZ;

			float oldX = this.X;
			float oldY = this.Y;
			float oldZ = this.Z;

			this.X = 0;
			this.Y = 0;
			this.Z = 0;

			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;

			
			
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 5000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 8000;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 10500;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 13000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			
			
			
			
			
			this.X = oldX;
			this.Y = oldY;
			this.Z = oldZ;

			this.RotationX = oldXForCreation;
			this.RotationY = oldYForCreation;
			this.RotationZ = oldZForCreation;

		}
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			for (int i = 0; i < this.Waves.Count; i++)
			{
				Waves[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ScoreLevels.Count; i++)
			{
				ScoreLevels[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
			{
				ObjectToDestroyList[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDefendList.Count; i++)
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
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_S_1StaticUnload", UnloadStaticContent);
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
		private static bool IsStaticContentLoaded = false;
	}
}
