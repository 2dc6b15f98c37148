using System;

namespace IxnoVik.Screens
{
    /// <summary>
    /// Runs the current screen. SP_Game starts the first one with Start and calls Activity once per
    /// frame. When the current screen sets IsActivityFinished, it is destroyed and the next one
    /// becomes current: the instance it loaded with StartAsyncLoad when that is the screen asked
    /// for (it only needs AddToManagers), otherwise a new instance built with Initialize(true).
    /// Screens are named by their full type name.
    /// </summary>
    public static class ScreenManager
    {
        private static Screen mCurrentScreen;

        // True until the current screen has had its first Activity call.
        private static bool mFirstActivity;

        public static Screen CurrentScreen
        {
            get { return mCurrentScreen; }
        }

        /// <summary>
        /// Builds the first screen, adds it to the managers and makes it current.
        /// </summary>
        public static void Start(string screenToStartWith)
        {
            Screen screen = CreateScreen(screenToStartWith);
            mCurrentScreen = screen;
            mFirstActivity = true;
            screen.Initialize(true);
        }

        /// <summary>
        /// Runs the current screen for one frame, then moves to the next screen if it has finished.
        /// </summary>
        public static void Activity()
        {
            if (mCurrentScreen == null)
                return;

            bool firstTimeCalled = mFirstActivity;
            mFirstActivity = false;
            mCurrentScreen.Activity(firstTimeCalled);

            if (mCurrentScreen.IsActivityFinished)
            {
                Screen finishedScreen = mCurrentScreen;
                Screen loadedScreen = finishedScreen.ScreenLoadedAsync;

                // A screen that names no successor (the loading screen) moves to the screen it
                // loaded.
                string nextScreen = finishedScreen.NextScreen;
                if (string.IsNullOrEmpty(nextScreen) && loadedScreen != null)
                    nextScreen = loadedScreen.GetType().FullName;

                if (string.IsNullOrEmpty(nextScreen))
                    throw new InvalidOperationException("The screen " + finishedScreen + " finished without a next screen.");

                finishedScreen.Destroy();

                mFirstActivity = true;
                if (loadedScreen != null && loadedScreen.GetType().FullName == nextScreen)
                {
                    mCurrentScreen = loadedScreen;
                    loadedScreen.AddToManagers();
                }
                else
                {
                    Screen screen = CreateScreen(nextScreen);
                    mCurrentScreen = screen;
                    screen.Initialize(true);
                }
            }
        }

        /// <summary>
        /// Builds a screen from its full type name; the screen is not initialized.
        /// </summary>
        internal static Screen CreateScreen(string screenType)
        {
            Type type = typeof(ScreenManager).Assembly.GetType(screenType);
            if (type == null)
                type = Type.GetType(screenType);
            if (type == null || !typeof(Screen).IsAssignableFrom(type))
                throw new ArgumentException("No screen type named " + screenType + ".", "screenType");

            return (Screen)Activator.CreateInstance(type);
        }
    }
}
