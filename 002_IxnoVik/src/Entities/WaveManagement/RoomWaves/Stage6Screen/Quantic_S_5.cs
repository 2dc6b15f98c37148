using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public partial class Quantic_S_5
	{
		/// <summary>
		/// Initialization logic which is execute only one time for this BaseEntity (unless the BaseEntity is pooled).
		/// This method is called when the BaseEntity is added to managers. Entities which are instantiated but not
		/// added to managers will not have this method called.
		/// </summary>
		private void CustomInitialize()
		{
		}

		/// <summary>
		/// Runs after the generated updates of tiers and target lists each frame.
		/// </summary>
		private void CustomActivity()
		{
		}

		/// <summary>
		/// Runs after all waves, tiers and target lists are destroyed.
		/// </summary>
		private void CustomDestroy()
		{
			
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{


		}
	}
}
