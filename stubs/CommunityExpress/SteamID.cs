// Stand-in for the Steam account id type of the Steam wrapper the game calls (CommunityExpressNS.SteamID).
using System;

namespace CommunityExpressNS
{
    /// <summary>
    /// Identifies a Steam account. Two ids are equal when they hold the same number.
    /// </summary>
    public sealed class SteamID : IEquatable<SteamID>
    {
        private readonly ulong _id;

        internal SteamID(ulong id)
        {
            _id = id;
        }

        public bool Equals(SteamID other)
        {
            return !ReferenceEquals(other, null) && other._id == _id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SteamID);
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _id.ToString();
        }

        public static bool operator ==(SteamID left, SteamID right)
        {
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        public static bool operator !=(SteamID left, SteamID right)
        {
            return !(left == right);
        }
    }
}
