/*
 * Empty hooks the generated half calls: CustomInitialize after joining managers, CustomActivity
 * each frame, CustomDestroy after the items, CustomLoadStaticContent once per load.
 */
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;


namespace IxnoVik.Entities.Shop
{
    public partial class Stage6ScreenShop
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

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
    }
}
