/*
 * Empty hooks that the generated half of Stage3Room calls at fixed points in setup, each frame and
 * teardown; each one currently does nothing.
 */
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using Color = Microsoft.Xna.Framework.Color;


namespace IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode
{
	public partial class Stage3Room : BaseRoomWaves
	{
        private void CustomInitialize()
        {
        }

        private void CustomActivity()
        {
        }

        private void CustomDestroy()
        {
        }

        /// <summary>
        /// Runs only on the first LoadStaticContent after each UnloadStaticContent reset.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	}
}
