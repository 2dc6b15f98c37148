// Stand-in for an enumerated device of the DirectInput API the game calls (SlimDX.DirectInput.DeviceInstance).
using System;

namespace SlimDX.DirectInput
{
    /// <summary>
    /// One device found by DirectInput.GetDevices.
    /// </summary>
    public sealed class DeviceInstance
    {
        private readonly Guid _instance_guid;

        internal DeviceInstance(Guid instanceGuid)
        {
            _instance_guid = instanceGuid;
        }

        /// <summary>
        /// Identifies the device on this machine; a Joystick is opened with it.
        /// </summary>
        public Guid InstanceGuid
        {
            get { return _instance_guid; }
        }
    }
}
