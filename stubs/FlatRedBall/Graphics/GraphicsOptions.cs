// Stand-in for the FlatRedBall engine: GraphicsOptions, the display settings (resolution, full
// screen, multisampling). Each change is applied to the GraphicsDeviceManager at once, or, while
// device resets are suspended, all together when they are resumed.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Graphics
{
    public class GraphicsOptions
    {
        #region Fields

        readonly GraphicsDeviceManager mGraphics;

        int mResolutionWidth;
        int mResolutionHeight;
        bool mIsFullScreen;
        bool mUseMultiSampling;

        bool mSuspended;
        bool mChangePending;

        #endregion

        #region Properties

        public bool IsFullScreen
        {
            get { return mIsFullScreen; }
            set
            {
                mIsFullScreen = value;
                OnChanged();
            }
        }

        public bool UseMultiSampling
        {
            get { return mUseMultiSampling; }
            set
            {
                mUseMultiSampling = value;
                OnChanged();
            }
        }

        #endregion

        #region Constructor

        /// <summary>Starts from the settings the GraphicsDeviceManager has now.</summary>
        public GraphicsOptions(Game game, GraphicsDeviceManager graphics)
        {
            mGraphics = graphics;
            mResolutionWidth = graphics.PreferredBackBufferWidth;
            mResolutionHeight = graphics.PreferredBackBufferHeight;
            mIsFullScreen = graphics.IsFullScreen;
            mUseMultiSampling = graphics.PreferMultiSampling;
        }

        #endregion

        #region Methods

        public void SetResolution(int width, int height)
        {
            mResolutionWidth = width;
            mResolutionHeight = height;
            OnChanged();
        }

        /// <summary>Holds back applying changes until ResumeDeviceReset.</summary>
        public void SuspendDeviceReset()
        {
            mSuspended = true;
        }

        /// <summary>Applies, in one device reset, the changes made while suspended.</summary>
        public void ResumeDeviceReset()
        {
            mSuspended = false;
            if (mChangePending)
            {
                ResetDevice();
            }
        }

        /// <summary>Applies the current settings to the GraphicsDeviceManager.</summary>
        public void ResetDevice()
        {
            mChangePending = false;
            mGraphics.PreferredBackBufferWidth = mResolutionWidth;
            mGraphics.PreferredBackBufferHeight = mResolutionHeight;
            mGraphics.IsFullScreen = mIsFullScreen;
            mGraphics.PreferMultiSampling = mUseMultiSampling;
            mGraphics.ApplyChanges();
        }

        void OnChanged()
        {
            if (mSuspended)
            {
                mChangePending = true;
            }
            else
            {
                ResetDevice();
            }
        }

        #endregion
    }
}
