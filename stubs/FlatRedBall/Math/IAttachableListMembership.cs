// Stand-in for the FlatRedBall engine: the link from a PositionedObject back to the lists that
// hold it, so the object can leave all of them when it is removed from the engine.
namespace FlatRedBall.Math
{
    internal interface IAttachableListMembership
    {
        /// <summary>Removes the object from the list without touching its own list of lists.</summary>
        void RemoveMember(PositionedObject member);
    }
}
