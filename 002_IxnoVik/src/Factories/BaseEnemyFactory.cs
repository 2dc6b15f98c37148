using FlatRedBall.Math;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Factories
{
    /// <summary>
    /// Binds the screen's shared enemy list for the screen's lifetime. BaseEnemy is abstract, so this
    /// factory pools nothing: the concrete enemy factories fill the same list with their own
    /// instances, and enemies built directly (the bosses) are added to it by their screens.
    /// </summary>
    public static class BaseEnemyFactory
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
