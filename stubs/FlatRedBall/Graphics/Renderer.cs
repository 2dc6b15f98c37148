// Stand-in for the FlatRedBall engine: Renderer, the engine's drawing settings and the camera
// the scene is drawn from.
namespace FlatRedBall.Graphics
{
    public static class Renderer
    {
        /// <summary>The camera FlatRedBallServices.Draw passes to the drawable batches.</summary>
        public static Camera Camera
        {
            get { return SpriteManager.Camera; }
        }

        /// <summary>
        /// Whether the engine draws through its own render targets. The stand-in always draws the
        /// batches straight to the device's current target, so this is only kept.
        /// </summary>
        public static bool UseRenderTargets { get; set; }
    }
}
