// Stand-in for the FlatRedBall engine: CameraCullMode, how the camera skips objects out of view.
// The stand-in draws every registered batch (the batches cull for themselves), so the mode is
// only kept on the camera.
namespace FlatRedBall.Graphics
{
    public enum CameraCullMode
    {
        UnrotatedDownZ,
        None
    }
}
