namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// Which collision an enemy part uses (see Stalactite.ActivateCollision): Body collides as
    /// soon as it exists, Other is a part that only collides once it has landed.
    /// </summary>
    public enum EnnemyPart
    {
        Body = 0,
        Other = 1
    }
}
