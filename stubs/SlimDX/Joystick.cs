// Stand-in for a joystick of the DirectInput API the game calls (SlimDX.DirectInput.Joystick).
using System;

namespace SlimDX.DirectInput
{
    /// <summary>
    /// An attached game controller opened through DirectInput. It must be acquired before it is
    /// read.
    /// </summary>
    public sealed class Joystick : IDisposable
    {
        private readonly Guid _instance_guid;
        private bool _acquired;
        private JoystickState _state;

        /// <summary>
        /// Opens the attached device with that guid; throws when no such device is attached.
        /// </summary>
        public Joystick(DirectInput directInput, Guid instanceGuid)
        {
            if (!directInput.IsAttached(instanceGuid))
                throw new ArgumentException("No attached input device has the guid " + instanceGuid + ".", "instanceGuid");
            _instance_guid = instanceGuid;
        }

        /// <summary>
        /// Takes the device for this program so that it can be read.
        /// </summary>
        public void Acquire()
        {
            _acquired = true;
        }

        /// <summary>
        /// Reads what the device reports now. The device must be acquired.
        /// </summary>
        public void Poll()
        {
            if (!_acquired)
                throw new InvalidOperationException("The input device " + _instance_guid + " is not acquired.");
            _state = DirectInput.StateOf(_instance_guid);
        }

        /// <summary>
        /// The state of the device, as found by the last Poll.
        /// </summary>
        public JoystickState GetCurrentState()
        {
            return _state;
        }

        /// <summary>
        /// Releases the device.
        /// </summary>
        public void Dispose()
        {
            _acquired = false;
        }
    }
}
