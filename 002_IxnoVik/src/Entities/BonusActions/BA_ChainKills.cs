using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using Point = FlatRedBall.Math.Geometry.Point;
using Polygon = FlatRedBall.Math.Geometry.Polygon;
using ShapeManager = FlatRedBall.Math.Geometry.ShapeManager;

namespace IxnoVik.Entities.BonusActions
{
	public class BA_ChainKills : GenericBonusAction
#if FRB_MDX
		, System.IDisposable
#else
		,FlatRedBall.Graphics.IDestroyable
#endif
	{
		#region Enums

		#endregion

		#region Variables
	

		static float _chain_timer;
		
		static int _current_chain;
		int _max_chain;
		
		static HUD.HUD_Sprite _chain_counter;
		static Vector3 _current_pos;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		#endregion

		#region Properties
	
		public static float MaxTimeBetweenKills = 1;
	
	
	
		public static string ContentManagerName
		{
			get{return GenericBonusAction.ContentManagerName;}
			set{GenericBonusAction.ContentManagerName = value;}
		}
	
		#endregion

		private void CustomInitialize()
		{
			ImmediateScore = false;
			_chain_timer = 0;
			_current_chain = 0;
			_max_chain = 4;
			_chain_counter = SP_Game.HUDManager.AddWindow("Counter", "", Vector2.Zero, false, false, null);
			_chain_counter.TextCentered = true;
			_chain_counter.SetText("x2");
			_chain_counter.TextColor = Color.White;
			_chain_counter.TextFontSize = 18;
			_chain_counter.ActiveTextPulsation = true;
			_chain_counter.Stroke = true;
		}
	
		private void CustomActivity()
		{
			// Update _chain_counter (X2)
			if (_current_chain > 1)
			{

				int x = 0, y = 0;
				FlatRedBall.Math.MathFunctions.AbsoluteToWindow(_current_pos.X, _current_pos.Y, _current_pos.Z +3, ref x, ref y, FlatRedBall.SpriteManager.Camera);
				_chain_counter.RealPosition = new Vector3(x,y,0);
				if (!_chain_counter.Visible)
				{
					_chain_counter.Visible = true;
				}
			}
			
			// Update chain timer
			if (_chain_timer > 0)
			{
				_chain_timer -= TimeManager.SecondDifference;
			}
			else if (_chain_timer < 0)
			{
				if (_current_chain > _max_chain)
				{
                    _nb_actions = 1;
                    _max_chain = _current_chain;
                    DisplayBonusActionValidation();
                    if (_max_chain >= 50)
                    {
						SP_Game.UnlockAchievement("ACH_CRAZY_CHAIN");
                    }
                    GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.BonusActions[3] = true;
				}
				StopChain();
			}
		}
	
		public static void StartChain(Vector3 pos)
		{
			_chain_timer = MaxTimeBetweenKills;
			_current_chain++;
			if (_current_chain > 1)
			{
				// Update X2 display
				_chain_counter.SetText("x" + _current_chain);
				_current_pos = pos;
				_chain_counter.TextScale = 1f;
				_chain_counter.AddScalePulsation(0.2f, 1f, 2f, false);
			}
		}
		public static void StopChain()
		{
			_current_chain = 0;
			// Set timer back to 0
			_chain_timer = 0;

			// Remove _chain_counter
			_chain_counter.Visible = false;
		}
		private void CustomDestroy()
		{
            
		}
		
		private static void CustomLoadStaticContent(string contentManagerName)
		{
			
		}

		public override string GetName(bool score_screen)
		{
			return Locales.Strings.BA_ChainKill + " " + _max_chain;
		}
		public override int GetScore()
		{
			return _max_chain * BonusPoints;
		}
		public BA_ChainKills(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public BA_ChainKills(string contentManagerName, bool addToManagers) : 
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
			BonusPoints = 100;
		Repetable = false;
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
						contentManager.AddUnloadMethod("BA_ChainKillsStaticUnload", UnloadStaticContent);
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
							contentManager.AddUnloadMethod("BA_ChainKillsStaticUnload", UnloadStaticContent);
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
