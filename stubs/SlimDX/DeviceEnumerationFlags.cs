// Stand-in for the enumeration filter of the DirectInput API the game calls (SlimDX.DirectInput.DeviceEnumerationFlags).
namespace SlimDX.DirectInput
{
    /// <summary>
    /// Which devices an enumeration returns.
    /// </summary>
    public enum DeviceEnumerationFlags
    {
        /// <summary>Only devices that are plugged in.</summary>
        AttachedOnly
    }
}
