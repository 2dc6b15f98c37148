// Stand-in for the FlatRedBall engine: UnloadMethod, a method a content manager calls when it is
// unloaded (registered with ContentManager.AddUnloadMethod).
namespace FlatRedBall.Content
{
    public delegate void UnloadMethod();
}
