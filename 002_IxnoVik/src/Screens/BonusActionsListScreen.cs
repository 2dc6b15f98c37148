/*
 * Holds the custom hooks, all empty, that BonusActionsListScreen calls for initialization,
 * per-frame activity, teardown and static content loading.
 */
#define MinorScreens
using FlatRedBall;
using FlatRedBall.Graphics;

namespace IxnoVik.Screens
{
	public partial class BonusActionsListScreen
	{
        // Custom
        private void CustomInitialize()
        {

        }

        private void CustomActivity(bool firstTimeCalled)
        {

        }

        private void CustomDestroy()
        {

        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	}
}
