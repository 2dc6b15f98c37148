// Stand-in for the device enumerator of the DirectInput API the game calls (SlimDX.DirectInput.DirectInput).
// There is no DirectInput on this platform, so no game controller is ever attached; the game then
// keeps keyboard and mouse control.
using System;
using System.Collections.Generic;

namespace SlimDX.DirectInput
{
    /// <summary>
    /// Lists the input devices attached to the machine. No DirectInput device can be reached here,
    /// so the list is always empty.
    /// </summary>
    public sealed class DirectInput : IDisposable
    {
        // The devices DirectInput can reach: none on this platform.
        private readonly List<DeviceInstance> _attached_devices = new List<DeviceInstance>();

        private bool _disposed;

        public DirectInput()
        {
        }

        /// <summary>
        /// The devices of that class the filter lets through.
        /// </summary>
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            if (_disposed)
                throw new ObjectDisposedException("DirectInput");
            return new List<DeviceInstance>(_attached_devices);
        }

        /// <summary>
        /// Whether a device with that guid is attached.
        /// </summary>
        internal bool IsAttached(Guid instanceGuid)
        {
            return _attached_devices.Exists(d => d.InstanceGuid == instanceGuid);
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
