// Stand-in for the FlatRedBall engine: IPoolable, an object a PoolList hands out and takes back.
namespace FlatRedBall.Performance
{
    public interface IPoolable
    {
        /// <summary>Position of the object in its pool.</summary>
        int Index { get; set; }

        /// <summary>True while the object is handed out.</summary>
        bool Used { get; set; }
    }
}
