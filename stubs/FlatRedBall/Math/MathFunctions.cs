// Stand-in for the FlatRedBall engine: MathFunctions, the engine's math helpers the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall.Math
{
    public static class MathFunctions
    {
        public const float HalfPi = (float)(System.Math.PI / 2.0);

        /// <summary>
        /// Projects the world point (x, y, z) through the camera's view and projection onto the
        /// graphics device's viewport and gives its pixel coordinates (origin top-left).
        /// </summary>
        public static void AbsoluteToWindow(float x, float y, float z, ref int screenX, ref int screenY, Camera camera)
        {
            Viewport viewport = FlatRedBallServices.GraphicsDevice.Viewport;
            Vector3 projected = viewport.Project(new Vector3(x, y, z), camera.Projection, camera.View, Matrix.Identity);
            screenX = (int)System.Math.Round(projected.X);
            screenY = (int)System.Math.Round(projected.Y);
        }
    }
}
