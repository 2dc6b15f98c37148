/*
 * Runs a loading screen that sits between two screens. TransitionToScreen ends the current screen,
 * sets its NextScreen to LoadingScreen and records the target name. Each Activity tick then polls
 * AsyncLoadingState: it starts the async load while the state is NotStarted and ends the screen
 * once it is Done. Initialize and Destroy call fixed hook chains, so the custom half of the class
 * can build and remove its HUD sprite.
 */
#region Using Statements


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Utilities;
using FlatRedBall.Math.Splines;


using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;

using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using IxnoVik.Locales;
using IxnoVik.Screens;


#endregion

namespace IxnoVik.Screens
{
	public partial class LoadingScreen : Screen
	{
        /// <summary>
        /// Static so that a name stored before this screen exists is still there when the new
        /// LoadingScreen's first AsyncActivity reads it.
        /// </summary>
        private static string mNextScreenToLoad;
        public static string NextScreenToLoad
        {
            get
            {
                return mNextScreenToLoad;
            }
            set
            {
                mNextScreenToLoad = value;
            }
        }

        /// <summary>
        /// Call this from the active screen. For example, TransitionToScreen("X") sets NextScreen
        /// to "IxnoVik.Screens.LoadingScreen" and stores "X" for the load.
        /// </summary>
        public static void TransitionToScreen(string screenName)
        {
            Screen currentScreen = ScreenManager.CurrentScreen;

            currentScreen.IsActivityFinished = true;
            currentScreen.NextScreen = typeof(LoadingScreen).FullName;
            mNextScreenToLoad = screenName;
        }

        private void AsyncActivity()
        {
            switch (AsyncLoadingState)
            {
                case AsyncLoadingState.NotStarted:
                    {
                        // With no stored name the state stays NotStarted, and CustomActivity then
                        // starts the load from ScreenToLoad instead.
                        if (!string.IsNullOrEmpty(mNextScreenToLoad))
                        {
                            StartAsyncLoad(mNextScreenToLoad);
                        }

                        break;
                    }
                case AsyncLoadingState.LoadingScreen:
                    {

                        break;
                    }
                case AsyncLoadingState.Done:
                    {

                        IsActivityFinished = true;
                        break;
                    }
            }
        }



        #region Fields/Properties
		
		object GetMember (string memberName)
		{
            return null;
		}
		
        HUD_Sprite _loading;
        public HUD_Sprite Loading
        {
			get{ return _loading; }
		}

		#endregion

		public LoadingScreen()
			: base("LoadingScreen")
		{
		}

		/// <summary>
		/// Static content loads first, then base initialization runs. CustomInitialize, which
		/// builds the HUD sprite, runs only when addToManagers is true.
		/// </summary>
		public override void Initialize(bool addToManagers)
		{
					LoadStaticContent(ContentManagerName);


			BackStackBehavior = FlatRedBall.Utilities.BackStackBehavior.Ignore;
			PostInitialize();
			base.Initialize(addToManagers);
			if (addToManagers)
			{
				AddToManagers();
			}
		}


		public override void AddToManagers()
		{
			AddToManagersBottomUp();
			CustomInitialize();
		}


		/// <summary>
		/// AsyncActivity runs before the IsActivityFinished check, so if it finds Done,
		/// CustomActivity is skipped on that tick.
		/// </summary>
		public override void Activity(bool firstTimeCalled)
		{
            AsyncActivity();

			base.Activity(firstTimeCalled);

			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}


		}

		public override void Destroy()
		{
			base.Destroy();

			CustomDestroy();

		}

		public virtual void PostInitialize()
		{
		}

		public virtual void AddToManagersBottomUp()
		{
		}

		public virtual void ConvertToManuallyUpdated()
		{
		}

		public static void LoadStaticContent(string contentManagerName)
		{
			CustomLoadStaticContent(contentManagerName);

		}

	}
}
