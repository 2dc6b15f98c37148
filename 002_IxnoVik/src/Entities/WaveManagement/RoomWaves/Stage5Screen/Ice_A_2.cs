/*
 * Holds the hooks that the generated half of Ice_A_2 calls: CustomInitialize after AddToManagers,
 * CustomActivity and CustomDestroy at the end of their methods, and CustomLoadStaticContent on
 * first static load. All of them are empty.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
	public partial class Ice_A_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
	    // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Reads and writes the static on BaseRoomWaves, so every room type shares one value.
            get { return BaseRoomWaves.ContentManagerName; }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }
        private void CustomInitialize()
		{
		
			
		}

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
