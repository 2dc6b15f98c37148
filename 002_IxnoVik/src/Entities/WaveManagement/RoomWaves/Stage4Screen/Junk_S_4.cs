/*
 * Empty hooks that the generated half of Junk_S_4 calls during its lifecycle.
 */
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using Color = Microsoft.Xna.Framework.Color;


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	public partial class Junk_S_4 : BaseRoomWaves
	{

        private void CustomInitialize()
        {
        }
        private void CustomActivity()
        {
        }

        /// <summary>
        /// Runs after every wave, score level and object list entry has been destroyed.
        /// </summary>
        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	}
}
