using System;
using System.Threading;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;

namespace IxnoVik.Screens
{
    /// <summary>
    /// Base of every game screen. ScreenManager runs one screen at a time: it builds it with
    /// Initialize, calls Activity once per frame, and when IsActivityFinished is set it destroys it
    /// and starts NextScreen. A screen can build the next one on a background thread with
    /// StartAsyncLoad (this is what LoadingScreen does); ScreenManager then switches to that
    /// pre-loaded instance instead of building a new one.
    /// </summary>
    public class Screen
    {
        #region Fields

        private string mContentManagerName;

        /// <summary>
        /// Layer handed to the entities of the screen when they are added to the managers. The
        /// screen does not create one, so entities go to the default (unlayered) lists.
        /// </summary>
        protected Layer mLayer;

        private bool mIsPaused;
        // TimeManager time at which the current pause began, and total time spent paused before
        // it. PauseAdjustedCurrentTime subtracts both.
        private double mPauseStartTime;
        private double mAccumulatedPausedTime;

        // Written by the loading thread, read by the game thread: the screen is stored before the
        // state becomes Done.
        private volatile AsyncLoadingState mAsyncLoadingState = AsyncLoadingState.NotStarted;
        private volatile Screen mScreenLoadedAsync;
        private volatile Exception mAsyncLoadException;

        #endregion

        #region Properties

        public string ContentManagerName
        {
            get { return mContentManagerName; }
        }

        /// <summary>
        /// Set by the screen (directly or through MoveToScreen) when it is done; ScreenManager then
        /// destroys it at the end of the frame and moves on.
        /// </summary>
        public bool IsActivityFinished { get; set; }

        /// <summary>
        /// Full type name of the screen that follows this one. When it is empty, ScreenManager
        /// moves to the screen this one loaded with StartAsyncLoad.
        /// </summary>
        public string NextScreen { get; set; }

        public bool IsPaused
        {
            get { return mIsPaused; }
        }

        /// <summary>
        /// TimeManager.CurrentTime minus the time spent paused. It does not advance while the
        /// screen is paused.
        /// </summary>
        public double PauseAdjustedCurrentTime
        {
            get
            {
                if (mIsPaused)
                    return mPauseStartTime - mAccumulatedPausedTime;
                return TimeManager.CurrentTime - mAccumulatedPausedTime;
            }
        }

        /// <summary>
        /// How the screen is kept when the player goes back from the one after it.
        /// </summary>
        public FlatRedBall.Utilities.BackStackBehavior BackStackBehavior { get; set; }

        public Layer Layer
        {
            get { return mLayer; }
        }

        /// <summary>
        /// NotStarted until StartAsyncLoad is called, LoadingScreen while the background thread
        /// builds the screen, Done once it is built.
        /// </summary>
        public AsyncLoadingState AsyncLoadingState
        {
            get { return mAsyncLoadingState; }
        }

        /// <summary>
        /// The screen built by StartAsyncLoad, once AsyncLoadingState is Done.
        /// </summary>
        public Screen ScreenLoadedAsync
        {
            get { return mScreenLoadedAsync; }
        }

        #endregion

        public Screen(string contentManagerName)
        {
            mContentManagerName = contentManagerName;
        }

        #region Life cycle

        /// <summary>
        /// Builds the screen. Subclasses create their objects, call this, and then AddToManagers
        /// when addToManagers is true; a screen loaded in the background is built with false and
        /// added by ScreenManager when it becomes current.
        /// </summary>
        public virtual void Initialize(bool addToManagers)
        {
            IsActivityFinished = false;
            mIsPaused = false;
            mAccumulatedPausedTime = 0;
        }

        /// <summary>
        /// Subclasses register their objects with the engine here. The base screen has nothing of
        /// its own to register.
        /// </summary>
        public virtual void AddToManagers()
        {
        }

        /// <summary>
        /// Called once per frame by ScreenManager; firstTimeCalled is true on the first frame of
        /// the screen. A failure of the background load is raised here, on the game thread.
        /// </summary>
        public virtual void Activity(bool firstTimeCalled)
        {
            Exception asyncException = mAsyncLoadException;
            if (asyncException != null)
            {
                mAsyncLoadException = null;
                throw new InvalidOperationException("Loading the screen in the background failed: " + asyncException.Message, asyncException);
            }
        }

        /// <summary>
        /// Subclasses remove their objects here. The base screen unloads its content manager,
        /// which also calls the unload methods the entities registered on it, so their static
        /// content is loaded again by the next screen that uses them.
        /// </summary>
        public virtual void Destroy()
        {
            if (mIsPaused)
                UnpauseThisScreen();

            if (mContentManagerName != FlatRedBallServices.GlobalContentManager)
                FlatRedBallServices.Unload(mContentManagerName);
        }

        #endregion

        #region Screen changes

        /// <summary>
        /// Ends this screen; ScreenManager starts screenClass (a full type name) at the end of the
        /// frame.
        /// </summary>
        public void MoveToScreen(string screenClass)
        {
            NextScreen = screenClass;
            IsActivityFinished = true;
        }

        /// <summary>
        /// Builds the screen named screenType (a full type name) on a background thread with
        /// Initialize(false). AsyncLoadingState is LoadingScreen from this call on and Done once the
        /// screen is built. Calls made after the first are ignored.
        /// </summary>
        public void StartAsyncLoad(string screenType)
        {
            if (mAsyncLoadingState != AsyncLoadingState.NotStarted)
                return;

            mAsyncLoadingState = AsyncLoadingState.LoadingScreen;

            Thread thread = new Thread(() =>
            {
                try
                {
                    Screen screen = ScreenManager.CreateScreen(screenType);
                    screen.Initialize(false);
                    mScreenLoadedAsync = screen;
                }
                catch (Exception exc)
                {
                    mAsyncLoadException = exc;
                }
                mAsyncLoadingState = AsyncLoadingState.Done;
            });
            thread.Name = "Async load of " + screenType;
            thread.IsBackground = true;
            thread.Start();
        }

        #endregion

        #region Pause

        /// <summary>
        /// Pauses the engine (every object it moves stops, their instructions wait) and stops the
        /// pause-adjusted clock. Screens test IsPaused to freeze their own logic.
        /// </summary>
        public virtual void PauseThisScreen()
        {
            if (!mIsPaused)
            {
                InstructionManager.PauseEngine();
                mPauseStartTime = TimeManager.CurrentTime;
                mIsPaused = true;
            }
        }

        /// <summary>
        /// Resumes the engine (every object paused gets its motion back) and the pause-adjusted
        /// clock.
        /// </summary>
        public virtual void UnpauseThisScreen()
        {
            if (mIsPaused)
            {
                InstructionManager.UnpauseEngine();
                mAccumulatedPausedTime += TimeManager.CurrentTime - mPauseStartTime;
                mIsPaused = false;
            }
        }

        /// <summary>
        /// Pause(true) pauses the screen, Pause(false) resumes it.
        /// </summary>
        public void Pause(bool pause)
        {
            if (pause)
                PauseThisScreen();
            else
                UnpauseThisScreen();
        }

        #endregion

        /// <summary>
        /// The full type name, which is also the name ScreenManager and MoveToScreen take.
        /// </summary>
        public override string ToString()
        {
            return GetType().FullName;
        }
    }
}
