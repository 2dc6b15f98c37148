using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using Point = FlatRedBall.Math.Geometry.Point;
using Polygon = FlatRedBall.Math.Geometry.Polygon;
using ShapeManager = FlatRedBall.Math.Geometry.ShapeManager;

namespace IxnoVik.Entities.BonusActions
{
	public class BA_Strike : GenericBonusAction
#if FRB_MDX
		, System.IDisposable
#else
		,FlatRedBall.Graphics.IDestroyable
#endif
	{
		#region Enums

		#endregion

		#region Variables
	
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
	
		#endregion

		#region Properties
	
		public static int NbBerserkKills = 0;
	
	
	
		public static string ContentManagerName
		{
			get{return GenericBonusAction.ContentManagerName;}
			set{GenericBonusAction.ContentManagerName = value;}
		}
	
		#endregion
		public static int MinKills = 10;
	
	
		private void CustomInitialize()
		{
			NbBerserkKills = 0;
		}
	
		private void CustomActivity()
		{
			if (NbBerserkKills >= MinKills)
			{
				GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.BonusActions[10] = true;
				DisplayBonusActionValidation();
				NbBerserkKills = 0;
			}
		}
	
		private void CustomDestroy()
		{
            
		}
		
		private static void CustomLoadStaticContent(string contentManagerName)
		{
			
		}

		public override string GetName(bool score_screen)
		{
			if (score_screen)
			{
				return Locales.Strings.BA_Strike + " x" + _nb_actions;
			}
			else
			{
				return Locales.Strings.BA_Strike;
			}
		}

		public BA_Strike(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public BA_Strike(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{	
			ContentManagerName = contentManagerName;	
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{
			// First load the file:
			LoadStaticContent(ContentManagerName);
			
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
			// We do this first because if the Entity was destroyed, 
			// then we don't want to go any further - we don't want to 
			// perform the base Entity activity because the Entity has
			// already been destroyed and doing so might lead to exceptions.
			base.Activity();
			CustomActivity();
		}

		public override void Destroy()
		{
			base.Destroy();
			
			// Custom Destroy
			CustomDestroy();
		}
	
		public override void PostInitialize()
		{
			base.PostInitialize();
			BonusPoints = 500;
		Repetable = true;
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
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						var contentManager = FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName);
						contentManager.AddUnloadMethod("BA_StrikeStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				bool registerUnload = false;
				if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
						{
							var contentManager = FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName);
							contentManager.AddUnloadMethod("BA_StrikeStaticUnload", UnloadStaticContent);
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
	}
}
