// Stand-in for the FlatRedBall engine: IDestroyable, an object that can remove itself from the
// managers and release what it holds.
namespace FlatRedBall.Graphics
{
    public interface IDestroyable
    {
        void Destroy();
    }
}
