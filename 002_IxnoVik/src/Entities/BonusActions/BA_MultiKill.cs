#define DEBUG
#region Using Statements

using System;// Generated
using System.Threading;// Generated
using System.Collections.Generic;// Generated
using System.Linq;// Generated
using System.Text;// Generated
using Microsoft.Xna.Framework;// Generated
using Microsoft.Xna.Framework.Audio;// Generated
using Microsoft.Xna.Framework.Graphics;// Generated
using Microsoft.Xna.Framework.Input;// Generated
using Microsoft.Xna.Framework.Media;// Generated
using FlatRedBall;// Generated
using FlatRedBall.Graphics;// Generated
using FlatRedBall.Math;// Generated
using FlatRedBall.Input;// Generated
using IxnoVik.Screens;// Generated
using IxnoVik.Entities;// Generated
using IxnoVik.GlobalDataClasses; // Generated
#if FRB_MDX
using Point = System.Drawing.Point;// Generated
using Rectangle = System.Drawing.Rectangle;// Generated
#endif
#endregion


namespace IxnoVik.Entities.BonusActions
{
	#region Entity Class
	
	public class BA_MultiKill : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
	{
		private static object mLockObject = new object();        private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		#region Static properties
		
		public new static string ContentManagerName
		{
			get
			{
				return GenericBonusAction.ContentManagerName;
			}
			set
			{
				GenericBonusAction.ContentManagerName = value;
			}
		}
		#endregion
		#region Properties

		#endregion

		public BA_MultiKill(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

        public int MinKills = 5;
        public static float Timer = 0.50f;
        private static int _current_simultaneous_kills;
        private static float _simultaneous_timer;

		public BA_MultiKill(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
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
			
			CustomActivity();
		}
		
		public override void Destroy()
		{
			base.Destroy();
			CustomDestroy();

		}
		
		public override void PostInitialize()
		{
			base.PostInitialize();
            BonusPoints = 100;
            MinKills = 5;
            Repetable = true;
		}

		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// After manually positioning, the UpdateDependencies call will update the absolute
			// position so that the entity appears where it is expected.  Assigning RelativeTo
			// values does not automatically update these values.
			 float oldPositionX = X;
			 float oldPositionY = Y;
			 float oldPositionZ = Z;
			 float oldRotationX = RotationX;
			 float oldRotationY = RotationY;
			 float oldRotationZ = RotationZ;
				X = 0;
				Y = 0;
				Z = 0;
				RotationX = 0;
				RotationY = 0;
				RotationZ = 0;
				X = oldPositionX;
				Y = oldPositionY;
				Z = oldPositionZ;
				RotationX = oldRotationX;
				RotationY = oldRotationY;
				RotationZ = oldRotationZ;
			}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent(string contentManagerName)
        {
			ContentManagerName = contentManagerName;

			// The story about why we load static content when the first instance is loaded
			// instead of loading it just once when the game starts goes a little something like this:
			// 1.  The Entity's assets may be needed for the ContentManager, but it may not be needed for the
			//     GlobalContentManager.
			// 2.  If ContentManager A is loaded, then B, we can't very well unload the global content (when A is destroyed)
			//     because B still needs it!
			// 3.  But if the static content is loaded for A, since it has never been loaded for the GlobalContentManager, it is
			//     loaded for A.  When B is loaded, the references are shared - no new loading is performed.
			// 4.  When A is unloaded, since the Global CM never used it, it gets unloaded.  When B is unloaded, it will
			//     have an empty list, so no unloading is performed, but that's okay because the unload should happen the
			//     first time (as in our current situation)
			if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_MultiKillStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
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
            _current_simultaneous_kills = 0;
            _simultaneous_timer = 0;
        }

        private void CustomActivity()
        {
            if (_simultaneous_timer > 0)
            {
                _simultaneous_timer -= TimeManager.SecondDifference;
                if (_current_simultaneous_kills >= MinKills)
                {
                    GlobalDatas.Instance.ArcadeDatas.BonusActions[1] = true;
                    DisplayBonusActionValidation();
                    StopSimultaneousKillsCount();
                }
            }
            else if (_simultaneous_timer < 0)
                StopSimultaneousKillsCount();
        }

        public static void StartSimultaneousKillsCount()
        {
            if (_simultaneous_timer > 0)
                _current_simultaneous_kills++;
            else
            {
                _current_simultaneous_kills = 1;
                _simultaneous_timer = Timer;
            }
        }

        private static void StopSimultaneousKillsCount()
        {
            _current_simultaneous_kills = 0;
            _simultaneous_timer = 0;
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
                if (_nb_actions >= 10)
                    SP_Game.UnlockAchievement("ACH_KILLING_SPREE");
                return Locales.Strings.BA_MultiKill + " x" + _nb_actions;
            }
            return Locales.Strings.BA_MultiKill;
        }
    }
	#endregion
}
