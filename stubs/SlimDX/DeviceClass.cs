// Stand-in for the device class filter of the DirectInput API the game calls (SlimDX.DirectInput.DeviceClass).
namespace SlimDX.DirectInput
{
    /// <summary>
    /// The kind of input device to enumerate.
    /// </summary>
    public enum DeviceClass
    {
        /// <summary>Game controllers: joysticks and game pads.</summary>
        GameControl
    }
}
