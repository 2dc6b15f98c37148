// Stand-in for the FlatRedBall engine: PositionedObjectList<T>, the list type the game keeps its
// entities, shapes and waves in.
namespace FlatRedBall.Math
{
    public class PositionedObjectList<T> : AttachableList<T> where T : PositionedObject
    {
        public PositionedObjectList()
        {
        }

        public PositionedObjectList(int capacity)
            : base(capacity)
        {
        }
    }
}
