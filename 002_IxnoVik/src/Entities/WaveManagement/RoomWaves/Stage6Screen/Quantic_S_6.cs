/*
 * Declares the five score-level fields that the generated half of Quantic_S_6 creates, fills and
 * attaches. Also holds the empty hook methods called at the end of its initialize, activity,
 * destroy and static-load steps.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using FlatRedBall.Instructions;
using IxnoVik.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public partial class Quantic_S_6 : BaseRoomWaves
	{
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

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
