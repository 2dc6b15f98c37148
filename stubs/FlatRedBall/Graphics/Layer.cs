// Stand-in for the FlatRedBall engine: Layer, a named group objects are drawn in. The game only
// passes layers around (to AddToManagers and ShapeManager.AddToLayer); the stand-in draws
// everything in one pass, so a layer carries no state.
namespace FlatRedBall.Graphics
{
    public class Layer
    {
    }
}
