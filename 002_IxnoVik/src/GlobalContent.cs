namespace IxnoVik
{
    /// <summary>
    /// Content shared by every screen for the whole run. SP_Game initializes it once, after
    /// FlatRedBall and before the first screen. The game keeps no files here: the screens, the
    /// render manager and the HUD manager each load their own content into their own managers.
    /// </summary>
    public static class GlobalContent
    {
        private static bool mIsInitialized;

        public static void Initialize()
        {
            if (mIsInitialized)
                return;

            mIsInitialized = true;
        }
    }
}
