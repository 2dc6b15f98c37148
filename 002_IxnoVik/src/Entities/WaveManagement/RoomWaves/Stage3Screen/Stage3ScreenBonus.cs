/*
 * Empty hooks that the generated half of Stage3ScreenBonus calls during setup, each frame and
 * teardown.
 */
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using Color = Microsoft.Xna.Framework.Color;


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public partial class Stage3ScreenBonus : BaseRoomWaves
	{

        #region Methods

        /// <summary>
        /// Called last in AddToManagers, after the layer is recorded and the base has added the
        /// room to the managers.
        /// </summary>
        private void CustomInitialize()
        {
        }

        #endregion 
        private void CustomActivity()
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
