using FlatRedBall.Math;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Factories
{
    /// <summary>
    /// Binds the screen's enemy list for the evading enemies' wave type. No pooled entity of
    /// its own exists (the evading enemy in the tree is SplitEnemy, pooled by SplitEnemyFactory),
    /// so it only keeps the binding that GameplayScreen sets up and the screens tear down.
    /// </summary>
    public static class EvadeEnemyFactory
    {
        static string mContentManagerName;
        static PositionedObjectList<BaseEnemy> mBaseScreenListReference;

        public static void Initialize(PositionedObjectList<BaseEnemy> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mBaseScreenListReference = listFromScreen;
        }

        public static void Destroy()
        {
            mContentManagerName = null;
            mBaseScreenListReference = null;
        }
    }
}
