// Stand-in for the device enumerator of the DirectInput API the game calls (SlimDX.DirectInput.DirectInput).
// There is no DirectInput on this platform, so no game controller is attached unless a test's own call
// attaches one; otherwise the game keeps keyboard and mouse control.
using System;
using System.Collections.Generic;

namespace SlimDX.DirectInput
{
    /// <summary>
    /// Lists the input devices attached to the machine. No DirectInput device can be reached here,
    /// so the list is empty unless a test has attached a pad.
    /// </summary>
    public sealed class DirectInput : IDisposable
    {
        // The devices DirectInput can reach, with the state each one reports: none on this platform.
        private static readonly Dictionary<Guid, JoystickState> _attached_devices = new Dictionary<Guid, JoystickState>();

        private bool _disposed;

        public DirectInput()
        {
        }

        /// <summary>
        /// Plugs in a game pad at rest and returns its state, which the caller then changes as a
        /// player moves the pad. Only a test's own call attaches one; nothing in the program may.
        /// </summary>
        public static JoystickState AttachGamePad()
        {
            JoystickState state = new JoystickState();
            _attached_devices.Add(Guid.NewGuid(), state);
            return state;
        }

        /// <summary>
        /// Unplugs the game pad that reports that state.
        /// </summary>
        public static void DetachGamePad(JoystickState state)
        {
            foreach (KeyValuePair<Guid, JoystickState> device in _attached_devices)
            {
                if (device.Value == state)
                {
                    _attached_devices.Remove(device.Key);
                    return;
                }
            }
        }

        /// <summary>
        /// The devices of that class the filter lets through.
        /// </summary>
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            if (_disposed)
                throw new ObjectDisposedException("DirectInput");
            List<DeviceInstance> devices = new List<DeviceInstance>();
            foreach (Guid instanceGuid in _attached_devices.Keys)
                devices.Add(new DeviceInstance(instanceGuid));
            return devices;
        }

        /// <summary>
        /// Whether a device with that guid is attached.
        /// </summary>
        internal bool IsAttached(Guid instanceGuid)
        {
            return _attached_devices.ContainsKey(instanceGuid);
        }

        /// <summary>
        /// What the attached device with that guid reports now.
        /// </summary>
        internal static JoystickState StateOf(Guid instanceGuid)
        {
            JoystickState state;
            if (!_attached_devices.TryGetValue(instanceGuid, out state))
                throw new InvalidOperationException("The input device " + instanceGuid + " is unplugged.");
            return state;
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
