// Stand-in for the FlatRedBall engine: BackStackBehavior, whether a screen is recorded in the
// history of screens (Move, the default) or left out of it (Ignore).
namespace FlatRedBall.Utilities
{
    public enum BackStackBehavior
    {
        Move,
        Ignore
    }
}
